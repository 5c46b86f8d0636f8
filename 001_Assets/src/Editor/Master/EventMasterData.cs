/*
 * Keeps the event master table in memory and moves it to and from Master/EventMaster.json. Each
 * EventData row has an ID, a script path, and a userData dictionary keyed by the EventUserColumn
 * objects listed in UserColumns. Adding rows, adding columns and loading all keep one entry per
 * column in every row. Load parses the file with MiniJSON and turns every key other than event_id
 * and script_path into a user column. Save writes the JSON text by hand in the same shape.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DrateFen.Tools.Editor.Master
{
    /// <summary>
    /// イベントマスターのカラム定義
    /// </summary>
    public class EventUserColumn
    {
        /// <summary>
        /// Rows key their values by this object rather than by Name, so a renamed column keeps its
        /// values. The name is used only for matching in FindUserColumn and as the key Save writes.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// イベントマスターの各アイテム
    /// </summary>
    public class EventData
    {
        /// <summary>
        /// イベントのID
        /// </summary>
        public int event_id { get; set; }

        /// <summary>
        /// スクリプトのパス
        /// </summary>
        public string script_path { get; set; }

        /// <summary>
        /// その他のデータ
        /// </summary>
        public Dictionary<EventUserColumn, string> userData { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public EventData()
        {
            // Defaults for a new row. The dictionary starts empty and its creator fills in one
            // entry per column.
            this.event_id = 0;
            this.script_path = "";
            userData = new Dictionary<EventUserColumn, string>();
        }

        /// <summary>
        /// 初期化１
        /// </summary>
        internal EventData(int id) : this()
        {
            // Used by AddNewData with the next free ID; the other fields keep the defaults from
            // the parameterless constructor.
            this.event_id = id;
        }
    }

    /// <summary>
    /// イベントマスター管理クラス
    /// </summary>
    public class EventMasterData
    {
        /// <summary>
        /// 保存先のファイル名
        /// </summary>
        private static string JsonFilename { get { return "Master/EventMaster.json"; } }

        /// <summary>
        /// イベントマスターデータ
        /// </summary>
        public List<EventData> EventMaster { get; set; }

        /// <summary>
        /// ユーザーカラム定義
        /// </summary>
        public List<EventUserColumn> UserColumns { get; private set; }

        /// <summary>
        /// 最終更新日
        /// </summary>
        private System.DateTime m_updateDate;

        /// <summary>
        /// 初期化
        /// </summary>
        public EventMasterData()
        {
            EventMaster = new List<EventData>();
            UserColumns = new List<EventUserColumn>();
            // Starts at MinValue. Load then sets it to the file's last write time.
            m_updateDate = System.DateTime.MinValue;
        }

        /// <summary>
        /// 新規データの追加
        /// </summary>
        internal void AddNewData()
        {
            // 既に登録されているアイテムのイベントIDから最大値を求める
            int maxvalue = 0;
            // Example: existing IDs 2, 9 and 4 give a new event_id of 10. An empty list gives 1,
            // because the scan starts at 0.
            foreach (EventData item in EventMaster)
            {
                if (maxvalue < item.event_id)
                {
                    maxvalue = item.event_id;
                }
            }

            // イベントマスターデータを追加
            EventData data = new EventData(maxvalue + 1);
            EventMaster.Add(data);
            // Gives the new row an empty value for each column, so per-column lookups in the
            // editor find a key.
            foreach (EventUserColumn column in UserColumns)
            {
                data.userData[column] = "";
            }
        }

        /// <summary>
        /// ユーザーカラムの取得
        /// </summary>
        internal EventUserColumn FindUserColumn(string key)
        {
            // Exact, case-sensitive name match that returns the first hit, or null when none
            // matches.
            return UserColumns.Find(
                delegate(EventUserColumn col)
                {
                    return (col.Name == key);
                }
            );
        }

        /// <summary>
        /// ユーザーカラムの追加
        /// </summary>
        internal EventUserColumn AddUserColumn(string key)
        {
            EventUserColumn column = new EventUserColumn();
            column.Name = key;
            UserColumns.Add(column);
            // Back-fills only rows already in EventMaster. A row that Load is still building is
            // not in the list yet and receives its value from Load.
            foreach (EventData data in EventMaster)
            {
                data.userData[column] = "";
            }
            return column;
        }

        /// <summary>
        /// ユーザーカラムの削除
        /// </summary>
        internal void DeleteUserColumn(EventUserColumn col)
        {
            // Drops the definition and the value it keyed in every row.
            UserColumns.Remove(col);
            foreach (EventData data in EventMaster)
            {
                data.userData.Remove(col);
            }
        }

        /// <summary>
        /// ファイルからデータを読み込む
        /// </summary>
        internal void Load()
        {
            // The file must exist, because FileMode.Open throws otherwise. Each parsed row is
            // added to the current EventMaster list.
            using (Stream stream = File.Open(JsonFilename, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    // JSONデータを読み込む
                    string jsonStr = reader.ReadToEnd();
#pragma warning disable 162, 429

                    // イベント用マスターのデータ部分を取得
                    Dictionary<string, object> dic = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
                    // The root object must hold an EventMaster array whose elements are JSON
                    // objects.
                    List<object> items = (List<object>)dic["EventMaster"];
                    EventData masterItem;
                    EventUserColumn column;

                    // イベント用マスターの各データを取得
                    foreach (Dictionary<string, object> item in items)
                    {
                        masterItem = new EventData();

                        // Both fixed keys are required, since indexing a missing key throws
                        // KeyNotFoundException. The ID is read through ToString and int.Parse, so
                        // the number 5 and the string "5" both work.
                        masterItem.event_id = int.Parse(item["event_id"].ToString());
                        masterItem.script_path = item["script_path"].ToString();

                        foreach (KeyValuePair<string, object> pair in item)
                        {
                            // Any other key becomes a user column. It is created the first time it
                            // appears and reused by name after that.
                            if (pair.Key != "event_id" && pair.Key != "script_path")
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
                        EventMaster.Add(masterItem);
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
            // Create overwrites the whole file, while FileShare.Read still allows concurrent
            // readers.
            using (Stream stream = File.Open(JsonFilename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    writer.WriteLine("{");
                    writer.WriteLine("\t\"EventMaster\":[");
                    foreach (EventData master in EventMaster)
                    {
                        writer.Write("\t\t{");
                        // Example row: {"event_id":4, "script_path":"ev/open.txt", "Column0":"a"}.
                        // The ID is written unquoted, and strings pass through
                        // UnitMasterData.EscapeJson.
                        writer.Write("\"event_id\":{0}, \"script_path\":\"{1}\"", master.event_id, UnitMasterData.EscapeJson(master.script_path));
                        // User values are written in dictionary enumeration order, not necessarily
                        // in UserColumns order.
                        foreach (KeyValuePair<EventUserColumn, string> pair in master.userData)
                        {
                            writer.Write(", \"{0}\":\"{1}\"", UnitMasterData.EscapeJson(pair.Key.Name), UnitMasterData.EscapeJson(pair.Value));
                        }
                        // The separator is chosen by reference comparison with the last element,
                        // so the array ends without a trailing comma. An empty list never reaches
                        // this line.
                        writer.WriteLine(master == EventMaster[EventMaster.Count - 1] ? "}" : "},");
                    }
                    writer.WriteLine("\t]");
                    writer.WriteLine("}");
                }
            }
        }
    }
}
