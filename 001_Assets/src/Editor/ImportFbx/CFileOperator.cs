/*
 * Reads files for the FBX import tools. Text files can be read whole or line by line with UTF-8
 * decoding. A binary file is loaded into a byte array, which the Get methods then read in order
 * with a shared cursor. Call ReadAllBin before the Get, Jump or Set methods, because they all use
 * mData and mFilePt. FilePath is put directly in front of every file name passed in.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections;         // ArrayListを使用する為
using System.Text;                // StringBuilderを使用する為
using System.Text.RegularExpressions;     // Regexクラスを使用する為


public class CFileOperator
{

    // Public 
    public string FilePath { get; private set; }
    public string Text { get; private set; }
    /// <summary>
    /// Filled by ReadAllLine, one string per line with line endings removed.
    /// </summary>
    public ArrayList Texts { get; private set; }

    /// <summary>
    /// The whole binary file, loaded by ReadAllBin.
    /// </summary>
    public byte[] mData;        // データ
    /// <summary>
    /// Read cursor into mData. Each Get method advances it by the bytes it used, and nothing checks
    /// it against the array length, so reading past the end throws IndexOutOfRangeException.
    /// </summary>
    public int mFilePt;

    //------------------------------------------------------------
    public CFileOperator()
    {
        FilePath = "";
        Text = "";
    }

    //------------------------------------------------------------
    // 一気に読み込み
    public bool ReadAllToEnd( string file_name )
    {
        // The path is built by plain concatenation with no separator added, so FilePath must end
        // with one unless it is empty.
        FileInfo fi = new FileInfo(FilePath + file_name);
        // Cleared first, and only added to after a full read, so a failed read leaves Text empty.
        Text = "";

        try
        {
            using (StreamReader sr = new StreamReader(fi.OpenRead(), System.Text.Encoding.UTF8))
            {
                Text += sr.ReadToEnd();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Err FileOperator ReadAllToEnd " + file_name);
            Debug.LogError(e);
            return false;
        }
        Debug.Log( "Read ptn1=" + Text);

        return true;
    }

    //------------------------------------------------------------
    // 一行ずつ読み込み
    public bool ReadAllLine( string file_name)
    {
        FileInfo fi = new FileInfo(FilePath + file_name);

        // データの初期化
        if( Texts!=null )
        {
            Texts = null;
        }
        // A new list is made on every call, so lines from an earlier read are dropped. If reading
        // fails partway, the list keeps the lines read before the error.
        Texts = new ArrayList();

        try
        {
            using (StreamReader sr = new StreamReader(fi.OpenRead(), System.Text.Encoding.UTF8))
            {
                string temp = "";

                while ((temp = sr.ReadLine()) != null)
                {
                    Texts.Add(temp);
                }
            }
        }
        catch( Exception e )
        {
            Debug.LogError("Err FileOperator ReadAllLine " + file_name);
            Debug.LogError(e);
            return false;
        }
        return true;
    }

    //------------------------------------------------------------
    // バイナリファイル用
    //------------------------------------------------------------
    public bool ReadAllBin( string file_name)
    {
        // Rewinds the cursor so the Get methods start at the first byte of the newly loaded data.
        mFilePt = 0;
        FileStream fs = new FileStream(FilePath + file_name, FileMode.Open, FileAccess.Read);
        if (fs != null)
        {
            var br = new BinaryReader(fs);
            mData = br.ReadBytes((int)br.BaseStream.Length);
            br.Close();
            return true;
        }
        return false;
    }
    
    // データ読み込み 与えた型のsizeingdata読み込んで、int,float等の型に変換して返す
    public int GetInt()
    {
        int ret_val;

        // Builds the value little-endian from four bytes. For example, 01 02 00 00 gives 513. A
        // top byte of 0x80 or more makes the result negative.
        ret_val = (int)mData[mFilePt];
        ret_val += (int)(mData[mFilePt + 1] << 8);
        ret_val += (int)(mData[mFilePt + 2] << 16);
        ret_val += (int)(mData[mFilePt + 3] << 24);
        mFilePt += 4;

        return ret_val;

    }
 
    public short GetShort()
    {
        short ret_val;

        // Little-endian, two bytes. The compound add wraps back into short, so FF FF gives -1.
        ret_val = (short)mData[mFilePt];
        ret_val += (short)(mData[mFilePt + 1] << 8);

        mFilePt += 2;

        return ret_val;

    }
 
    public byte GetByte()
    {
        byte ret_val;

        ret_val = mData[mFilePt];
        mFilePt+=1;

        return ret_val;

    }
 
    public float GetFloat()
    {
        float ret_val;

        // BitConverter uses the machine's byte order, which matches the little-endian reads above
        // on little-endian hardware.
        ret_val = BitConverter.ToSingle(mData,mFilePt);
        mFilePt += 4;

        return ret_val;

    }
 
    public string GetString()
    {
        string ret_str;

        int i = 0;
        // Reads a zero-terminated UTF-8 string. The first pass finds its length and the second
        // pass copies the bytes. The bytes 'A','B',0 give "AB". A zero at the cursor gives "".
        while ( mData[i + mFilePt] != 0) { i++; }
        byte[] tmp_str = new byte[i];
        i = 0;
        while ( mData[i + mFilePt] != 0 ) 
        {
            tmp_str[i] = mData[i + mFilePt];
            i++;
        }

        ret_str = System.Text.Encoding.UTF8.GetString(tmp_str);

        // Skips the text and its zero terminator. For "AB" that is 3 bytes.
        mFilePt += i + 1;

        return ret_str;
    }

    public string GetLenString()
    {
        // 文字列の一番最初のbyteを見て、地域文字列完成かどうかかの判定のキーにする

        string ret_str;
        int i = 0;
        byte start_byte;
        int start_pt;

        // 文字データ数計算
        start_byte = mData[mFilePt];
        // The text starts 2 bytes past the cursor when the first byte is 128 or more, and 1 byte
        // past otherwise. For example, 03 'a' 'b' 'c' 00 gives "abc", and the cursor moves 5
        // bytes.
        if (start_byte >= 128)
        {
            start_pt = 2;
        }
        else
        {
            start_pt = 1;
        }
        i = start_pt;
        while (mData[i + mFilePt] != 0) 
        { 
            i++;
        }

        // データセット
        byte[] tmp_str = new byte[i - start_pt];
        i = start_pt;
        while (mData[i + mFilePt] != 0)
        {
            tmp_str[i - start_pt] = mData[i + mFilePt];
            i++;
        }

        ret_str = System.Text.Encoding.UTF8.GetString(tmp_str);

        // i ends at the terminator's index, so this skips the leading byte or bytes, the text and
        // the zero.
        mFilePt += i + 1;

        return ret_str;

    }

    /// <summary>
    /// Moves past a zero-terminated string without decoding it, the same way GetString does.
    /// </summary>
    public void JumpString()
    {
        int i = 0;
        while (mData[i + mFilePt] != 0) { i++; }
        mFilePt += i + 1;
    }

    /// <summary>
    /// Moves the cursor relative to where it is now, while SetPosition sets it absolutely. Neither
    /// checks the range, so a bad value only fails on the next read.
    /// </summary>
    public void SetOffset(int foffset)
    {
        mFilePt = mFilePt + foffset;
    }
    public void SetPosition(int fpoint)
    {
        mFilePt = fpoint;
    }
}
