/*
 * Static path helpers for the FBX unit import tools. They split a path string into its directory,
 * file name, or parent-folder parts, accepting either backslash or slash as the separator. They
 * also hold the fixed asset paths the tools use.
 */
using UnityEngine;
using UnityEditor;

public class ImportFbxUnit
{
    public enum eAnimDir
    {
        Name=0,     // パス名
        Max,
    }

    // 情報セットモード
    public enum InfoSetMode
    {
        FileRead = 0,   // ファイルから読み込み済み
        Data,           // ファイルから読み込んだ場合とデータから
        Max,
    }

    public static string toolDirPath = "Assets/Design/Player";      // ツールの置き先
    public static string makeDirDataPath = "";    // データのルートパス
    /// <summary>
    /// Static initializers run in textual order once, so this and makePrefabDirPrjPath are fixed
    /// from makeDirDataPath's value at type load. Assigning makeDirDataPath later does not change
    /// them.
    /// </summary>
    public static string makeDirPrjPath = "Assets/" + makeDirDataPath;
    /// <summary>
    /// With makeDirDataPath empty, this evaluates to "Assets//Prefabs".
    /// </summary>
    public static string makePrefabDirPrjPath = makeDirPrjPath + "/Prefabs";

    //------------------------------------------------------------
    // 初期化
    public static void Init()
    {
    }

    //--------------------------------------------
    // パスだけ取り出し
    public static string getPath( string path )
    {
        int i = 0;
        string ret_path = "";
        string wk_path = path;

        if ( wk_path == null || wk_path == "" )
        {
            return "";
        }

        // "\"を探す。無ければ"/"
        i = wk_path.LastIndexOf( "\\" );
        if( i<0 )
        {
            i = wk_path.LastIndexOf( "/" );
        }

        // "Assets/A/x.fbx" gives "Assets/A". A path with no separator gives "".
        ret_path = i < 0 ? "" : wk_path.Substring(0, i);

        return ret_path;
    }

    //--------------------------------------------
    // ファイル名だけ取り出し
    public static string getFileName(string path) 
    {
        int i = 0;
        string ret_path = "";
        string wk_path = path;

        if (wk_path == null || wk_path == "")
        {
            return "";
        }

        // "\"を探す。無ければ"/"
        i = wk_path.LastIndexOf("\\");
        if (i < 0)
        {
            i = wk_path.LastIndexOf("/");
        }

        // With no separator, i is -1, so the whole string comes back. "Assets/A/x.fbx" gives
        // "x.fbx".
        ret_path = wk_path.Substring(i + 1, ( wk_path.Length - ( i + 1 ) ) );

        return ret_path;
    }

    //------------------------------------------------
    // path: Assets/Design/Player/Player0001/Anim/xxx.fbx
    //  path / folder / xxx.fbx
    public struct sPathInfo
    {
        public string path;     // Assets/Design/Player/Player0001
        public string folder;   // Anim
    }
    //--------------------------------------------
    public static sPathInfo getPathInfo(string path)
    {
        int i = -1;
        int pt = -1;
        string wk_path = "";
        sPathInfo ret_path;

        ret_path = new sPathInfo();
        ret_path.path = "";
        ret_path.folder = "";

        if (path == null)
        {
            return ret_path;
        }

        // "xxx.fbx"直前の"\"を探す。無ければ"/"
        i = path.LastIndexOf("\\");
        if (i<0)
        {
            i = path.LastIndexOf("/");
        }
        // Requires the separator to be past index 0. "b/c.fbx" passes this check but fails the
        // next one, and "c.fbx" fails here, so both leave path and folder empty.
        if (0<i)
        {
            wk_path = path.Substring(0, i);
            pt = wk_path.LastIndexOf("\\");
            if( pt<0 )
            {
                pt = wk_path.LastIndexOf("/");
            }
            // "a/b/c.fbx" gives path "a" and folder "b". The directory part must itself contain a
            // separator after index 0, or both fields stay empty.
            if( 0<pt )
            {
                ret_path.path = wk_path.Substring(0, pt);
                ret_path.folder = wk_path.Substring(pt + 1, (wk_path.Length - (pt + 1)));
            }
        }

        return ret_path;
    }


}
