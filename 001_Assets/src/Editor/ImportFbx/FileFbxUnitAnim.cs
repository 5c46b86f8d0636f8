/*
 * Loads the settings for each animation of an FBX unit. They come either from a tab-separated text
 * file read line by line through CFileOperator, or from a list built in code. Each valid line or
 * list entry is stored in Data under its zero-based index. DataExist is set to 1 only when a whole
 * load succeeds.
 */
using System;
using System.Collections;         // ArrayListを使用する為
using System.Text;                // StringBuilderを使用する為
using System.Text.RegularExpressions;     // Regexクラスを使用する為
using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization;

//--------------------------------------------------
// xmlファイルListラッパークラス
//--------------------------------------------------
public class FileFbxUnitAnim : CFileOperator
{
    // FbxUnitFileIteminfo.xmlの要素配置
    public enum Elem
    {
        /// <summary>
        /// Column positions within one tab-separated line. The Id column is present but is not
        /// stored; entries are keyed by line index.
        /// </summary>
        Id = 0,
        Run,
        ImportFile,
        MakeFile,
        FrameStart,
        FrameEnd,
        Loop,
        /// <summary>
        /// The column count: a line must split into exactly 7 fields.
        /// </summary>
        Max,            // 要素数
    };

    // Run の値
    public enum RunFlg
    {
        /// <summary>
        /// Names the value 1 in the Run column. Run itself is stored as a plain int.
        /// </summary>
        On = 1,
    };

    // Loop の値
    public enum elem_Loop
    {
        On = 1,
    };

    // クラスデータ
    public class sData
    {
        public int Run;
        public string ImportFile;
        public string MakeFile;
        public int FrameStart;
        public int FrameEnd;
        public int Loop;

        public sData()
        {
            Run = 0;
            ImportFile = "";
            MakeFile = "";
            FrameStart = 0;
            FrameEnd = 0;
            Loop = 0;
        }
    }

    //--------------------------------------------
    // データ構造 
    public Dictionary<int, sData> Data { get; private set; }        // 各アニメ情報
    public int DataLen { get; private set; }                        // Dataに格納されているカウント
    /// <summary>
    /// Reset to 0 at the start of each load and set to 1 only after every line or entry is
    /// processed without an exception.
    /// </summary>
    public int DataExist { get; private set; }                      // 1:ファイル又は設定有り 0:無し

    public FileFbxUnitAnim()
    {
        Data = null;
        DataLen = 0;
        DataExist = 0;
    }

    //--------------------------------------------
    // テキストからﾌｧｲﾙ情報の読み込み
    //--------------------------------------------
    public bool ReadFbxUnitAnimInfo(string file_name)
    {
        int i = -1;
        // Every line counts as data, including the first, because the start offset is 0.
        int start_pt = 0;

        if (!ReadAllLine(file_name))
        {
            return false;
        }

        try
        {
            // データ格納先取得
            DataLen = Texts.Count - start_pt;

            // データ格納先生成
            Data = new Dictionary<int, sData>();

            // 一旦内部情報解放
            DataExist = 0;

            // ﾃｷｽﾄ解析
            for (i = 0; i < DataLen; i++)
            {
                char[] delimiter = { '\t' };            // 区切り文字
                string[] stArrayData;

                // Fields are split on tabs only, so spaces stay inside a field and an empty line
                // gives one field.
                stArrayData = Texts[start_pt + i].ToString().Split(delimiter);

                if (stArrayData.Length != (int)Elem.Max)
                {
                    Debug.LogError("Err ReadFbxUnitAnimInfo [" + i + "] Elem=" + stArrayData.Length + " / Max:" + (Elem.Max+1));
                    continue;
                }
                // データチェック
                if (Data.ContainsKey(i))
                {
                    continue;
                }
                // 各データ要素に格納
                sData wk_cFileItem = new sData();
                 
                // Int32.Parse throws FormatException on a non-numeric Run, FrameStart, FrameEnd or
                // Loop field, which ends the whole load at that line.
                wk_cFileItem.Run = Int32.Parse(stArrayData[(int)Elem.Run]);
                wk_cFileItem.ImportFile = stArrayData[(int)Elem.ImportFile];
                wk_cFileItem.MakeFile = stArrayData[(int)Elem.MakeFile];
                wk_cFileItem.FrameStart = Int32.Parse(stArrayData[(int)Elem.FrameStart]);
                wk_cFileItem.FrameEnd = Int32.Parse(stArrayData[(int)Elem.FrameEnd]);
                wk_cFileItem.Loop = Int32.Parse(stArrayData[(int)Elem.Loop]);

                Data.Add(i, wk_cFileItem);
            }
            DataExist = 1;
        }
        catch (Exception e)
        {
                // On failure, Data keeps the entries parsed before the bad line and DataExist
                // stays 0. The logged infoNo is the index of the failing line.
                Debug.LogError("Err FileFbxUnitAnim ReadFbxUnitAnimInfo " + file_name + " infoNo=" + i);
                Debug.LogError(e);
                return false;
        }
  
        return true;
    }

    //--------------------------------------------
    // 生成情報から情報の設定
    //--------------------------------------------
    public bool SetFbxUnitAnimInfo(List<sData> data)
    {
        int i = -1;

        try
        {
            // データ格納先取得
            DataLen = data.Count;

            // データ格納先生成
            Data = new Dictionary<int, sData>();

            // 一旦内部情報解放
            DataExist = 0;

            // ﾃｷｽﾄ解析
            for (i = 0; i < DataLen; i++)
            {
                // The list's sData objects are stored as they are, so later changes to them
                // through the caller's list also show up in Data. A null list throws at
                // data.Count, which is logged with infoNo -1.
                sData wk_cFileItem = data[i];
                
                // データチェック
                if (Data.ContainsKey(i))
                {
                    continue;
                }
                Data.Add(i, wk_cFileItem);
            }
            DataExist = 1;
        }
        catch (Exception e)
        {
            Debug.LogError("Err FileFbxUnitAnim SetFbxUnitAnimInfo infoNo=" + i);
            Debug.LogError(e);
            return false;
        }

        return true;
    }
}
