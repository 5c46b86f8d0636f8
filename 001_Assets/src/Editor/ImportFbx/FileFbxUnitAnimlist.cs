/*
 * Loads rows of FBX animation-list settings into Data, keyed by row index, either from a
 * tab-separated text file or from an in-memory list. ReadFbxUnitAnimlistInfo relies on ReadAllLine
 * from CFileOperator to fill Texts. It then turns each line that has exactly Elem.Max fields into
 * one sData holding a single sAnimationInfo. DataExist stays 0 until a load or set gets through
 * its whole loop, so callers can tell a usable Data from a failed or partial one.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

// ファイルの読み込み時に情報をセットア
// ファイルの読み込みの中で処理するものはあらかじめ含んでほしくない

    // ユニットデータ関連リスト
public class FileFbxUnitAnimlist : CFileOperator
{

    //--------------------------------------
    // 
    //--------------------------------------
    
    // データ
    public Dictionary<int, sData> Data { get; private set; }
    // データ数
    public int DataLen { get; private set; }
    // データが存在しているか
    public int DataExist { get; private set; }

    //--------------------------------------
    // 定義
    //--------------------------------------
    
    // データ構造
    public class sData {
		public int Run;// それを行うか
		public string MakeAnimatorFile;// animatorを保存するファイルパス
		/// <summary>
		/// Null from the constructor; ReadFbxUnitAnimlistInfo fills it with a one-item list per
		/// row, while SetFbxUnitAnimlistInfo keeps whatever the caller supplied.
		/// </summary>
		public List<sAnimationInfo> AnimationInfo;
    	
      	public class sAnimationInfo {
      		
			public int Setting;
	       	public string File;
 			public string State;   
      		
      		public sAnimationInfo() {
				Setting = 0;
				File = "";
				State = "";
      		}
      	}
      	
      	public sData()
      	{
      		Run = 0;
			MakeAnimatorFile = "";
			AnimationInfo = null;
      	}

      	
    }


    // 定義
    public enum Elem {
        /// <summary>
        /// Column indices within a row. Id is column 0 but is never read, because the row index
        /// serves as the key instead; Max, 7, is the required field count.
        /// </summary>
        Id = 0,
        Run,
        MakeAnimatorFile,
        Setting,
        AnimFile,
        State,
       	Max
    };

	public FileFbxUnitAnimlist() {
		Data = null;
		DataLen = 0;
		DataExist = 0;
	}
	
    //--------------------------------------
    // テキストファイルより読み込んだ情報をDataにセットする
    //--------------------------------------

    // データ読み込み
    public bool ReadFbxUnitAnimlistInfo( string file_name )
    {
 		// Index of the last row reached, reported in the error log if parsing throws.
 		int no = -1;
 		int dataStartPos = 0;

		// テキスト読み込み
		if ( ! ReadAllLine( file_name ) ) return false;

		try {

       		// dataStartPos is 0, so every line, the first included, is treated as data; DataLen
       		// also counts rows that get skipped, so keys can have gaps.
       		DataLen = Texts.Count - dataStartPos;
			Data = new Dictionary<int, sData>();
			DataExist = 0;
		
			for ( int i=0; i<DataLen; i++ ) {
    			no = i;

		        string[] units = Texts[dataStartPos+i].ToString().Split('\t');
				// データ内容チェック
		        if ( units.Length != (int)Elem.Max ) {
		           	Debug.LogError("Err ReadFbxUnitAnimlistInfo ["+i+"]"
		       			+ " Elem="+units.Length + " / Max:" + 7 );
		           	// A row with the wrong field count is logged and skipped, and its index is
		           	// simply absent from Data.
		           	continue;
		        }

				// idはkeyで使うので必須なのでチェック
				if ( Data.ContainsKey(i) == false ) {
	             
	   				// データ作成
	    			sData pData = new sData();
	
	   				// 値セット
	   				pData.Run = int.Parse( units[(int)Elem.Run] );
	   				pData.MakeAnimatorFile = units[(int)Elem.MakeAnimatorFile];

	    			// 構造体を作る--------------
	   				sData.sAnimationInfo pAnimationInfo = new sData.sAnimationInfo();
					// int.Parse throws on a non-numeric Run or Setting, which ends the whole load
					// in the catch below.
					pAnimationInfo.Setting = int.Parse( units[(int)Elem.Setting] );
	   				pAnimationInfo.File = units[(int)Elem.AnimFile];
	   				pAnimationInfo.State = units[(int)Elem.State];
	   				pData.AnimationInfo = new List<sData.sAnimationInfo> ();
	   				pData.AnimationInfo.Add(pAnimationInfo);	
	    			// -----------------------------
				
	   				// キーにidをセット
	   				Data.Add( i, pData );
				}
			}

			DataExist = 1;

		} catch ( Exception ex ) {           
           	// Data keeps the rows added before the failure, but DataExist stays 0 and false is
           	// returned.
           	Debug.LogError("Err FileFbxUnitAnimlist ReadFbxUnitAnimlistInfo "
           			+ file_name + " infoNo=" + no );
           	Debug.LogError(ex);
			return false;
        }

        return true;
    }

    // データセットする
    public bool SetFbxUnitAnimlistInfo( List<sData> data )
    {

		int no = -1;

		try {

			// A null list throws here and is reported through the catch; entries are stored by
			// reference, keyed by their list index.
			DataLen = data.Count;
			Data = new Dictionary<int, sData>();
			DataExist = 0;

			for ( int i=0; i<DataLen; i++ ) {

    			no = i;

				sData pData = data[i];

				// キーにidをセット
				if ( Data.ContainsKey(i) == false ) {
					Data.Add( i, pData );
				}
			}

			DataExist = 1;

		} catch ( Exception ex ) {           
           	Debug.LogError("Err FileFbxUnitAnimlist SetFbxUnitAnimlistInfo "
					+ " infoNo=" + no );
           	Debug.LogError(ex);
			return false;
        }

        return true;
    }



};
