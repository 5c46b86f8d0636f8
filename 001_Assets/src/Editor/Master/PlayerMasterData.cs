/*
 * Keeps the player master table in memory and moves it to and from Master/PlayerMaster.json. Each
 * PlayerData row has an ID, a unit ID, a name, and a userData dictionary keyed by the
 * PlayerUserColumn objects listed in UserColumns. AddNewData, AddUserColumn and Load keep one
 * entry per column in every row. Load parses the file with MiniJSON and maps every key other than
 * the three fixed ones to a user column, while Save writes the JSON text by hand. Both record the
 * file's write time, and Refresh uses it to reload only when the file is newer.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DrateFen.Tools.Editor.Master
{
    /// <summary>
    /// プレイヤーマスターのカラム定義
    /// </summary>
    public class PlayerUserColumn
    {
        /// <summary>
        /// Dictionary keys compare by reference, not by this name. Renaming a column therefore
        /// keeps its values in every row.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// プレイヤーマスターの各アイテム
    /// </summary>
    public class PlayerData
    {
        /// <summary>
        /// プレイヤーのID
        /// </summary>
        public int player_id { get; set; }

        /// <summary>
        /// 対象とするユニットのID
        /// </summary>
        public int unit_id { get; set; }

        /// <summary>
        /// プレイヤー名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// その他のデータ
        /// </summary>
        public Dictionary<PlayerUserColumn, string> userData { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public PlayerData()
        {
            // Defaults for a new row. Its creator adds one empty value per column to the
            // dictionary.
            this.player_id = 0;
            this.unit_id = 0;
            this.name = "";
            userData = new Dictionary<PlayerUserColumn, string>();
        }

        /// <summary>
        /// 初期化１
        /// </summary>
        internal PlayerData(int id) : this()
        {
            // Chains to the parameterless constructor and then sets only the ID. AddNewData uses
            // it.
            this.player_id = id;
        }
    }

    /// <summary>
    /// プレイヤーマスター管理クラス
    /// </summary>
    public class PlayerMasterData
    {
        /// <summary>
        /// 保存先のファイル名
        /// </summary>
        private static string JsonFilename { get { return "Master/PlayerMaster.json"; } }

        /// <summary>
        /// プレイヤーマスターデータ
        /// </summary>
        public List<PlayerData> PlayerMaster { get; set; }

        /// <summary>
        /// ユーザーカラム定義
        /// </summary>
        public List<PlayerUserColumn> UserColumns { get; private set; }

        /// <summary>
        /// 最終更新日
        /// </summary>
        private System.DateTime m_updateDate;

        /// <summary>
        /// 初期化
        /// </summary>
        public PlayerMasterData()
        {
            PlayerMaster = new List<PlayerData>();
            UserColumns = new List<PlayerUserColumn>();
            // MinValue marks the data as never loaded, so the first Refresh loads any existing
            // file.
            m_updateDate = System.DateTime.MinValue;
        }

        /// <summary>
        /// 新規データの追加
        /// </summary>
        internal void AddNewData()
        {
            // 既に登録されているアイテムのプレイヤーIDから最大値を求める
            int maxvalue = 0;
            // Example: IDs 1, 4 and 2 give a new player_id of 5. An empty list, or one with only
            // non-positive IDs, gives 1.
            foreach (PlayerData item in PlayerMaster)
            {
                if (maxvalue < item.player_id)
                {
                    maxvalue = item.player_id;
                }
            }

            // プレイヤーマスターデータを追加
            PlayerData data = new PlayerData(maxvalue + 1);
            PlayerMaster.Add(data);
            // Adds an empty value for each column so the editor's per-column indexer finds a key.
            foreach (PlayerUserColumn column in UserColumns)
            {
                data.userData[column] = "";
            }
        }

        /// <summary>
        /// ユーザーカラムの取得
        /// </summary>
        internal PlayerUserColumn FindUserColumn(string key)
        {
            // Returns the first column whose Name equals key using ordinal comparison, or null
            // when none matches.
            return UserColumns.Find(
                delegate(PlayerUserColumn col)
                {
                    return (col.Name == key);
                }
            );
        }

        /// <summary>
        /// ユーザーカラムの追加
        /// </summary>
        internal PlayerUserColumn AddUserColumn(string key)
        {
            PlayerUserColumn column = new PlayerUserColumn();
            column.Name = key;
            UserColumns.Add(column);
            // Fills the new column with an empty value in rows already listed. A row Load is still
            // parsing gets its value from Load right after this call.
            foreach (PlayerData data in PlayerMaster)
            {
                data.userData[column] = "";
            }
            return column;
        }

        /// <summary>
        /// ユーザーカラムの削除
        /// </summary>
        internal void DeleteUserColumn(PlayerUserColumn col)
        {
            // Removes the definition and its value from every row, so the key is no longer saved.
            UserColumns.Remove(col);
            foreach (PlayerData data in PlayerMaster)
            {
                data.userData.Remove(col);
            }
        }

        /// <summary>
        /// ファイルからデータを読み込む
        /// </summary>
        internal void Load()
        {
            // Clears the rows but keeps UserColumns, so reloads match existing column objects by
            // name and add only new ones.
            PlayerMaster.Clear();
            // FileMode.Open throws if the file is missing, and in that case the list stays empty.
            using (Stream stream = File.Open(JsonFilename, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    // JSONデータを読み込む
                    string jsonStr = reader.ReadToEnd();
#pragma warning disable 162, 429

                    // プレイヤー用マスターのデータ部分を取得
                    Dictionary<string, object> dic = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
                    // Requires an EnemyMaster-style root array named PlayerMaster whose elements
                    // are JSON objects.
                    List<object> items = (List<object>)dic["PlayerMaster"];
                    PlayerData masterItem;
                    PlayerUserColumn column;

                    // プレイヤー用マスターの各データを取得
                    foreach (Dictionary<string, object> item in items)
                    {
                        masterItem = new PlayerData();

                        // All three fixed keys are required, since a missing one throws
                        // KeyNotFoundException. IDs are parsed from ToString, so the quoted
                        // unit_id that Save writes still reads back as an int.
                        masterItem.player_id = int.Parse(item["player_id"].ToString());
                        masterItem.unit_id = int.Parse(item["unit_id"].ToString());
                        masterItem.name = item["name"].ToString();

                        foreach (KeyValuePair<string, object> pair in item)
                        {
                            // Any other key becomes a user column, created on its first appearance
                            // and reused by name after that.
                            if (pair.Key != "player_id" && pair.Key != "unit_id" && pair.Key != "name")
                            {
                                column = FindUserColumn(pair.Key);
                                if (column == null)
                                {
                                    column = AddUserColumn(pair.Key);
                                }
                                // Stored as text, whatever its JSON type.
                                masterItem.userData[column] = pair.Value.ToString();
                            }
                        }
                        PlayerMaster.Add(masterItem);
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
            // Create truncates or creates the file, and FileShare.Read permits readers while it is
            // written.
            using (Stream stream = File.Open(JsonFilename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    writer.WriteLine("{");
                    writer.WriteLine("\t\"PlayerMaster\":[");
                    foreach (PlayerData master in PlayerMaster)
                    {
                        writer.Write("\t\t{");
                        // Example row: {"player_id":2, "unit_id":"10", "name":"Hero",
                        // "Column0":""}. The ID is unquoted and unit_id is quoted. Text passes
                        // through UnitMasterData.EscapeJson.
                        writer.Write("\"player_id\":{0}, \"unit_id\":\"{1}\", \"name\":\"{2}\"", master.player_id, master.unit_id, UnitMasterData.EscapeJson(master.name));
                        // Follows dictionary enumeration order, which need not match UserColumns
                        // order.
                        foreach (KeyValuePair<PlayerUserColumn, string> pair in master.userData)
                        {
                            writer.Write(", \"{0}\":\"{1}\"", UnitMasterData.EscapeJson(pair.Key.Name), UnitMasterData.EscapeJson(pair.Value));
                        }
                        // Every row but the last gets "}," so the array has no trailing comma.
                        // With an empty list the loop never runs and the index is not evaluated.
                        writer.WriteLine(master == PlayerMaster[PlayerMaster.Count - 1] ? "}" : "},");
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
            // A missing file keeps MinValue, which is never later than m_updateDate, so nothing is
            // loaded.
            System.DateTime datetime = System.DateTime.MinValue;
            if (File.Exists(JsonFilename))
            {
                datetime = File.GetLastWriteTime(JsonFilename);
            }
            // Only a strictly later write time reloads. After this object's own Save the recorded
            // time matches, so no reload follows.
            if (datetime > m_updateDate)
            {
                // Replaces every row from disk, discarding in-memory edits.
                Load();
                return true;
            }
            return false;
        }
    }
}
