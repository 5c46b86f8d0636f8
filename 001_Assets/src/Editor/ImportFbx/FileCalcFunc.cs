/*
 * Creates the Unity asset folders a path needs, one level at a time under the path's first
 * segment. Folders are made through AssetDatabase so the editor registers them.
 */
using UnityEngine;
using UnityEditor;
using System;
using System.IO;
using System.Text.RegularExpressions;     // Regexクラスを使用する為

/// <summary>
///  ファイル処理クラス
/// </summary>
public class FileCalcFunc 
{
    // ﾌｧｲﾙからﾌｫﾙﾀﾞ作成
    public static bool MakeFolder(string file_name)
    {
        string[] dirs;
        string file = file_name.Replace('\\', '/');
        dirs = file.Split(new char[] { '/' });
        // The first segment, such as "Assets", is treated as existing. For "Assets/A/B", the loop
        // checks and creates "Assets/A" and then "Assets/A/B".
        string main_dir = dirs[0];
        for(int i=1; i<dirs.Length; i++)
        {
            if (Directory.Exists(main_dir + "/" + dirs[i]) == false)
            {
                // Directory.Exists is given a relative path, so it resolves against the process's
                // working directory, while CreateFolder takes the parent path and the new folder's
                // name.
                AssetDatabase.CreateFolder(main_dir, dirs[i]);
            }
            main_dir += '/';
            main_dir += dirs[i];
        }
        return true;
    }
    public static bool MakeFileFolder(string file_name)
    {
        string[] dirs;
        string file = file_name.Replace('\\', '/');
        dirs = file.Split(new char[] { '/' });

        string main_dir = dirs[0];
        // Stops one segment early because the last segment is a file name. "Assets/A/x.fbx"
        // creates only "Assets/A". Like MakeFolder, it returns true in every case where no
        // exception is thrown.
        for (int i = 1; i < dirs.Length-1; i++)
        {
            if (Directory.Exists(main_dir + "/" + dirs[i]) == false)
            {
                AssetDatabase.CreateFolder(main_dir, dirs[i]);
            }
            main_dir += '/';
            main_dir += dirs[i];
        }
        return true;
    }

    // 一つ前のﾃﾞｨﾚｸﾄﾘが存在するか
    bool IsBeforeDirectory()
    {
        return true;
    }

}
