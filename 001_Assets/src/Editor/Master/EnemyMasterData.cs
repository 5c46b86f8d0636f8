/*
 * Keeps the enemy master table in memory and moves it to and from Master/EnemyMaster.json. Each
 * EnemyData row has three fixed fields and a userData dictionary keyed by the EnemyUserColumn
 * objects listed in UserColumns. AddNewData, AddUserColumn and Load all give each row an entry for
 * every column, so lookups by column find a key. Load parses the file with MiniJSON and turns each
 * unknown key into a user column, while Save writes the JSON text by hand. Both record the file's
 * write time, so Refresh reloads only when the file on disk is newer than that.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DrateFen.Tools.Editor.Master
{
    /// <summary>
    /// エネミーマスターのカラム定義
    /// </summary>
    public class EnemyUserColumn
    {
        /// <summary>
        /// A column's identity is this object, not its name. The userData dictionaries use this
        /// class's default reference equality, so renaming a column keeps its values attached to
        /// it.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// エネミーマスターの各アイテム
    /// </summary>
    public class EnemyData
    {
        /// <summary>
        /// エネミーのID
        /// </summary>
        public int enemy_id { get; set; }

        /// <summary>
        /// 対象とするユニットのID
        /// </summary>
        public int unit_id { get; set; }

        /// <summary>
        /// エネミー名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// その他のデータ
        /// </summary>
        public Dictionary<EnemyUserColumn, string> userData { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public EnemyData()
        {
            // These defaults also remain for any fixed field that Load does not find in a JSON
            // row. The empty dictionary is filled with one entry per column by whoever creates the
            // row.
            this.enemy_id = 0;
            this.unit_id = 0;
            this.name = "";
            userData = new Dictionary<EnemyUserColumn, string>();
        }

        /// <summary>
        /// 初期化１
        /// </summary>
        internal EnemyData(int id) : this()
        {
            // Runs the parameterless constructor first, so only the ID differs from the defaults.
            // AddNewData uses this constructor.
            this.enemy_id = id;
        }
    }

    /// <summary>
    /// エネミーマスター管理クラス
    /// </summary>
    public class EnemyMasterData
    {
        /// <summary>
        /// 保存先のファイル名
        /// </summary>
        private static string JsonFilename { get { return "Master/EnemyMaster.json"; } }

        /// <summary>
        /// エネミーマスターデータ
        /// </summary>
        public List<EnemyData> EnemyMaster { get; private set; }

        /// <summary>
        /// ユーザーカラム定義
        /// </summary>
        public List<EnemyUserColumn> UserColumns { get; private set; }

        /// <summary>
        /// 最終更新日
        /// </summary>
        private System.DateTime m_updateDate;

        /// <summary>
        /// 初期化
        /// </summary>
        public EnemyMasterData()
        {
            EnemyMaster = new List<EnemyData>();
            UserColumns = new List<EnemyUserColumn>();
            // MinValue means never loaded, so the first Refresh treats any existing file as newer
            // and loads it.
            m_updateDate = System.DateTime.MinValue;
        }

        /// <summary>
        /// 新規データの追加
        /// </summary>
        internal void AddNewData()
        {
            // 既に登録されているアイテムのエネミーIDから最大値を求める
            int maxvalue = 0;
            // The scan starts from 0, so an empty list gives ID 1, and so does a list whose IDs
            // are all 0 or negative. With IDs 3, 7 and 5 the new row gets 8.
            foreach (EnemyData item in EnemyMaster)
            {
                if (maxvalue < item.enemy_id)
                {
                    maxvalue = item.enemy_id;
                }
            }

            // エネミーマスターデータを追加
            EnemyData data = new EnemyData(maxvalue + 1);
            EnemyMaster.Add(data);
            // Seeds an empty value for each existing column. The editor reads userData[col] for
            // every column and needs the key to be present.
            foreach (EnemyUserColumn column in UserColumns)
            {
                data.userData[column] = "";
            }
        }

        /// <summary>
        /// ユーザーカラムの取得
        /// </summary>
        internal EnemyUserColumn FindUserColumn(string key)
        {
            // Linear search using ordinal string equality. It returns the first column whose Name
            // equals key, or null when none matches.
            return UserColumns.Find(
                delegate(EnemyUserColumn col)
                {
                    return (col.Name == key);
                }
            );
        }

        /// <summary>
        /// ユーザーカラムの追加
        /// </summary>
        internal EnemyUserColumn AddUserColumn(string key)
        {
            EnemyUserColumn column = new EnemyUserColumn();
            column.Name = key;
            UserColumns.Add(column);
            // Back-fills the new column with an empty string in every row already in EnemyMaster.
            // During Load this covers rows read before the key first appeared. The row being
            // parsed is not yet in the list, and Load sets its value itself.
            foreach (EnemyData data in EnemyMaster)
            {
                data.userData[column] = "";
            }
            return column;
        }

        /// <summary>
        /// ユーザーカラムの削除
        /// </summary>
        internal void DeleteUserColumn(EnemyUserColumn col)
        {
            // Removes both the definition and the value it keys in every row, so Save stops
            // writing that key.
            UserColumns.Remove(col);
            foreach (EnemyData data in EnemyMaster)
            {
                data.userData.Remove(col);
            }
        }

        /// <summary>
        /// ファイルからデータを読み込む
        /// </summary>
        internal void Load()
        {
            // Only the rows are cleared; UserColumns is kept. A reload therefore reuses existing
            // column objects, matched by name through FindUserColumn, and creates columns only for
            // new keys.
            EnemyMaster.Clear();
            // FileMode.Open requires the file to exist. If it does not, File.Open throws and
            // EnemyMaster stays empty.
            using (Stream stream = File.Open(JsonFilename, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    // JSONデータを読み込む
                    string jsonStr = reader.ReadToEnd();
#pragma warning disable 162, 429

                    // エネミー用マスターのデータ部分を取得
                    Dictionary<string, object> dic = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
                    // The root object must contain an EnemyMaster array. The foreach below casts
                    // each of its elements to a string-keyed dictionary.
                    List<object> items = (List<object>)dic["EnemyMaster"];
                    EnemyData masterItem;
                    EnemyUserColumn column;

                    // エネミー用マスターの各データを取得
                    foreach (Dictionary<string, object> item in items)
                    {
                        masterItem = new EnemyData();

                        // Each fixed field is optional and keeps its default when absent. Values
                        // go through ToString and then int.Parse, so both a JSON number and a
                        // quoted number such as "10" are accepted. Save writes unit_id in the
                        // quoted form.
                        if( item.ContainsKey("enemy_id") ) masterItem.enemy_id = int.Parse(item["enemy_id"].ToString());
                        if( item.ContainsKey("unit_id") )  masterItem.unit_id = int.Parse(item["unit_id"].ToString());
                        if( item.ContainsKey("name") )     masterItem.name = item["name"].ToString();

                        foreach (KeyValuePair<string, object> pair in item)
                        {
                            // Every key other than the three fixed ones is treated as a user
                            // column. The first row that carries a new key creates the column
                            // through AddUserColumn.
                            if (pair.Key != "enemy_id" && pair.Key != "unit_id" && pair.Key != "name")
                            {
                                column = FindUserColumn(pair.Key);
                                if (column == null)
                                {
                                    column = AddUserColumn(pair.Key);
                                }
                                // The value is stored as text, whatever its JSON type.
                                masterItem.userData[column] = pair.Value.ToString();
                            }
                        }
                        EnemyMaster.Add(masterItem);
                    }

                    //タイムスタンプの更新
                    m_updateDate = File.GetLastWriteTime(JsonFilename);

#pragma warning restore 162
                }
            }
        }

        /// <summary>
        /// ファイルにデータを書き出す
        /// </summary>
        internal void Save()
        {
            // FileMode.Create truncates an existing file or creates a new one. FileShare.Read lets
            // other readers open the file while it is being written.
            using (Stream stream = File.Open(JsonFilename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    writer.WriteLine("{");
                    writer.WriteLine("\t\"EnemyMaster\":[");
                    foreach (EnemyData master in EnemyMaster)
                    {
                        writer.Write("\t\t{");
                        // Example row: {"enemy_id":3, "unit_id":"10", "name":"Slime",
                        // "Column0":""}. The ID is unquoted, unit_id is quoted, and text passes
                        // through UnitMasterData.EscapeJson.
                        writer.Write("\"enemy_id\":{0}, \"unit_id\":\"{1}\", \"name\":\"{2}\"", master.enemy_id, master.unit_id, UnitMasterData.EscapeJson(master.name));
                        // User values come out in the dictionary's enumeration order, which need
                        // not match the order of UserColumns.
                        foreach (KeyValuePair<EnemyUserColumn, string> pair in master.userData)
                        {
                            writer.Write(", \"{0}\":\"{1}\"", UnitMasterData.EscapeJson(pair.Key.Name), UnitMasterData.EscapeJson(pair.Value));
                        }
                        // A reference comparison with the last element picks the separator: every
                        // row except the last ends in "},". With an empty list the loop body never
                        // runs, so the index is never evaluated.
                        writer.WriteLine(master == EnemyMaster[EnemyMaster.Count - 1] ? "}" : "},");
                    }
                    writer.WriteLine("\t]");
                    writer.WriteLine("}");
                }
            }

            //タイムスタンプの更新
            m_updateDate = File.GetLastWriteTime(JsonFilename);
        }

        /// <summary>
        /// 更新のチェック
        /// </summary>
        internal bool Refresh()
        {
            // A missing file leaves MinValue, which can never be later than m_updateDate. In that
            // case Refresh returns false without loading.
            System.DateTime datetime = System.DateTime.MinValue;
            if (File.Exists(JsonFilename))
            {
                datetime = File.GetLastWriteTime(JsonFilename);
            }
            // Reloads only when the write time is strictly later. A time equal to the one recorded
            // by the last Load or Save, including a save made by this object, causes no reload.
            if (datetime > m_updateDate)
            {
                // Load replaces all rows, so any unsaved in-memory edits are lost when the file
                // has changed.
                Load();
                return true;
            }
            return false;
        }
    }
}
