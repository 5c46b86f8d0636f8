/*
 * An editor window for the event master table. OnEnable loads a fresh EventMasterData from disk.
 * Each OnGUI pass draws the add-row, add-column and save buttons, then a scrollable grid whose
 * fields write straight into the loaded rows. Only the save button writes the rows back to the
 * file. The grid holds the ID, the script path and the user columns, with no unit list.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;

namespace DrateFen.Tools.Editor.Master
{
    /// <summary>
    /// イベントマスターエディター
    /// </summary>
    public class EventMasterEditor : EditorWindow
    {
        /// <summary>
        /// 編集データ
        /// </summary>
        private EventMasterData m_editData;

        /// <summary>
        /// 一覧のスクロール
        /// </summary>
        private Vector2 m_scrollPosition = new Vector2();

        /// <summary>
        /// ウインドウのインスタンス
        /// </summary>
        internal static EventMasterEditor Instance { get; private set; }

        /// <summary>
        /// 画面を開く
        /// </summary>
        [MenuItem("DrateFen/MasterEditor/Event")]
        public static void Open()
        {
            // Opens or focuses a single window titled EventMaster and records it in Instance.
            EventMasterEditor.Instance = EditorWindow.GetWindow<EventMasterEditor>(false, "EventMaster", true);
        }

        /// <summary>
        /// 毎フレームごとの更新
        /// </summary>
        public void Update()
        {
            // Fills in Instance when this window is running but was not opened through Open.
            if (EventMasterEditor.Instance == null)
            {
                EventMasterEditor.Instance = this;
            }
        }

        /// <summary>
        /// ウインドウが開いた時の処理
        /// </summary>
        public void OnEnable()
        {
            // Rebuilds the edit data from disk on every enable. A missing file makes Load throw.
            LoadEditData();
        }

        /// <summary>
        /// GUIの更新
        /// </summary>
        public void OnGUI()
        {
            // 上部コマンドボタン部分
            EditorGUILayout.BeginHorizontal();
            if (GUILayout.Button("イベントデータ追加", GUILayout.Width(120)))
            {
                m_editData.AddNewData();
            }
            if (GUILayout.Button("カラムを追加", GUILayout.Width(120)))
            {
                // Starts from Column{count} and counts up past names already taken. Example: with
                // Column0 and Column1, Column2 is free and is used directly.
                string key = string.Format("Column{0}", m_editData.UserColumns.Count);
                for (int n = m_editData.UserColumns.Count + 1; m_editData.FindUserColumn(key) != null; n++)
                {
                    key = string.Format("Column{0}", n);
                }
                m_editData.AddUserColumn(key);
            }
            if (GUILayout.Button("EventMasterを保存", GUILayout.Width(120)))
            {
                SaveEditData();
            }
            EditorGUILayout.EndHorizontal();

            // イベントデータのリストを表示
            ShowEventDataList();
        }

        /// <summary>
        /// イベントデータのリストを表示
        /// </summary>
        private void ShowEventDataList()
        {
            // 表示
            m_scrollPosition = EditorGUILayout.BeginScrollView(m_scrollPosition);

            // カラム部分
            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.LabelField("イベントID", GUILayout.Width(80));
            EditorGUILayout.LabelField("スクリプト");
            for (int i = 0; i < m_editData.UserColumns.Count; i++)
            {
                // Renames the column object in place, and the rows' values stay keyed to it.
                m_editData.UserColumns[i].Name = EditorGUILayout.TextField(m_editData.UserColumns[i].Name, GUILayout.Width(80));
                if (GUILayout.Button("x", GUILayout.Width(18)))
                {
                    m_editData.DeleteUserColumn(m_editData.UserColumns[i]);
                    // Compensates for the shift after removal, so the next column is still drawn.
                    i--;
                }
                GUILayout.Space(10);
            }
            EditorGUILayout.LabelField("", GUILayout.Width(80));
            EditorGUILayout.EndHorizontal();

            // データの一覧
            EventData deleteMaster = null;
            foreach (EventData master in m_editData.EventMaster)
            {
                EditorGUILayout.BeginHorizontal();
                // Negative entries are ignored and the old ID is kept.
                int n = EditorGUILayout.IntField(master.event_id, GUILayout.Width(80));
                if (n >= 0) master.event_id = n;
                master.script_path = GUILayout.TextField(master.script_path);
                foreach (EventUserColumn col in m_editData.UserColumns)
                {
                    // Each row must already hold a key for every column, or this indexer throws.
                    master.userData[col] = EditorGUILayout.TextField(master.userData[col], GUILayout.Width(112));
                }
                if (GUILayout.Button("削除", GUILayout.Width(80)))
                {
                    // Only marks the row here. Removing it inside the foreach would invalidate the
                    // enumerator.
                    deleteMaster = master;
                }
                EditorGUILayout.EndHorizontal();
            }

            // 削除指定があったら削除
            if (deleteMaster != null)
            {
                m_editData.EventMaster.Remove(deleteMaster);
            }

            // 表示終了
            EditorGUILayout.EndScrollView();
        }

        /// <summary>
        /// 編集データの保存
        /// </summary>
        private void SaveEditData()
        {
            m_editData.Save();
        }

        /// <summary>
        /// 編集データの読み込み
        /// </summary>
        private void LoadEditData()
        {
            // A fresh object per load, so neither rows nor columns from before carry over.
            m_editData = new EventMasterData();
            m_editData.Load();
        }
    }
}
