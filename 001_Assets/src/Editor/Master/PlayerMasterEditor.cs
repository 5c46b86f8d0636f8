/*
 * An editor window for the player master table. OnEnable loads a fresh PlayerMasterData. Each
 * OnGUI pass refreshes the unit ID choices from UnitMasterData, draws the command buttons, and
 * then draws a scrollable grid whose fields write directly into the loaded rows. Edits persist
 * only when the save button calls Save. Each row's unit field is a popup limited to IDs present in
 * the unit master.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;

namespace DrateFen.Tools.Editor.Master
{
    /// <summary>
    /// プレイヤーマスターエディター
    /// </summary>
    public class PlayerMasterEditor : EditorWindow
    {
        /// <summary>
        /// 編集データ
        /// </summary>
        private PlayerMasterData m_editData;

        /// <summary>
        /// ユニットマスターデータ
        /// </summary>
        private UnitMasterData m_unitMaster;
        /// <summary>
        /// Parallel arrays for IntPopup, where label i is unit ID i written as text.
        /// </summary>
        private string[] m_unitNames;
        private int[] m_unitIds;

        /// <summary>
        /// 一覧のスクロール
        /// </summary>
        private Vector2 m_scrollPosition = new Vector2();

        /// <summary>
        /// ウインドウのインスタンス
        /// </summary>
        internal static PlayerMasterEditor Instance { get; private set; }

        /// <summary>
        /// 画面を開く
        /// </summary>
        [MenuItem("DrateFen/MasterEditor/Player")]
        public static void Open()
        {
            // Opens or focuses a single window titled PlayerMaster and stores it in Instance.
            PlayerMasterEditor.Instance = EditorWindow.GetWindow<PlayerMasterEditor>(false, "PlayerMaster", true);
        }

        /// <summary>
        /// 毎フレームごとの更新
        /// </summary>
        public void Update()
        {
            // Sets Instance when this window is running without having been opened through Open.
            if (PlayerMasterEditor.Instance == null)
            {
                PlayerMasterEditor.Instance = this;
            }
        }

        /// <summary>
        /// ウインドウが開いた時の処理
        /// </summary>
        public void OnEnable()
        {
            // Each enable reloads from disk and replaces any earlier edit data. If the file is
            // missing, Load throws.
            LoadEditData();
        }

        /// <summary>
        /// GUIの更新
        /// </summary>
        public void OnGUI()
        {
            // ユニットマスターが変わっていたら更新する
            RefreshUnitMaster();

            // 上部コマンドボタン部分
            EditorGUILayout.BeginHorizontal();
            if (GUILayout.Button("プレイヤーデータ追加", GUILayout.Width(120)))
            {
                m_editData.AddNewData();
            }
            if (GUILayout.Button("カラムを追加", GUILayout.Width(120)))
            {
                // Tries Column{count} first and then higher numbers until the name is free.
                // Example: with Column0 and Column2 the count is 2, Column2 is taken, and Column3
                // is added.
                string key = string.Format("Column{0}", m_editData.UserColumns.Count);
                for (int n = m_editData.UserColumns.Count + 1; m_editData.FindUserColumn(key) != null; n++)
                {
                    key = string.Format("Column{0}", n);
                }
                m_editData.AddUserColumn(key);
            }
            if (GUILayout.Button("PlayerMasterを保存", GUILayout.Width(120)))
            {
                SaveEditData();
            }
            EditorGUILayout.EndHorizontal();

            // プレイヤーデータのリストを表示
            ShowPlayerDataList();
        }

        /// <summary>
        /// ユニットマスター情報の更新
        /// </summary>
        private void RefreshUnitMaster()
        {
            // Created on the first GUI pass and reused afterwards.
            if (m_unitMaster == null)
            {
                m_unitMaster = new UnitMasterData();
            }
            // The label and ID arrays are rebuilt only when Refresh returns true.
            if (m_unitMaster.Refresh())
            {
                // ユニットリストを更新
                m_unitNames = new string[m_unitMaster.UnitMaster.Count];
                m_unitIds = new int[m_unitMaster.UnitMaster.Count];
                for (int i = 0; i < m_unitMaster.UnitMaster.Count; i++)
                {
                    m_unitNames[i] = m_unitMaster.UnitMaster[i].unit_id.ToString();
                    m_unitIds[i] = m_unitMaster.UnitMaster[i].unit_id;
                }
            }
        }

        /// <summary>
        /// プレイヤーデータのリストを表示
        /// </summary>
        private void ShowPlayerDataList()
        {
            // 表示
            m_scrollPosition = EditorGUILayout.BeginScrollView(m_scrollPosition);

            // カラム部分
            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.LabelField("プレイヤーID", GUILayout.Width(80));
            EditorGUILayout.LabelField("ユニットID", GUILayout.Width(80));
            EditorGUILayout.LabelField("名前");
            for (int i = 0; i < m_editData.UserColumns.Count; i++)
            {
                // Edits the column name in place, and rows keep their values because they key by
                // the object.
                m_editData.UserColumns[i].Name = EditorGUILayout.TextField(m_editData.UserColumns[i].Name, GUILayout.Width(80));
                if (GUILayout.Button("x", GUILayout.Width(18)))
                {
                    m_editData.DeleteUserColumn(m_editData.UserColumns[i]);
                    // Revisits index i after a delete, since the next column has shifted into it.
                    i--;
                }
                GUILayout.Space(10);
            }
            EditorGUILayout.LabelField("", GUILayout.Width(80));
            EditorGUILayout.EndHorizontal();

            // データの一覧
            PlayerData deleteMaster = null;
            foreach (PlayerData master in m_editData.PlayerMaster)
            {
                EditorGUILayout.BeginHorizontal();
                int n = EditorGUILayout.IntField(master.player_id, GUILayout.Width(80));
                // Negative input leaves the previous ID unchanged.
                if (n >= 0) master.player_id = n;
                // Writes back the unit ID from m_unitIds at the index of the chosen label.
                master.unit_id = EditorGUILayout.IntPopup(master.unit_id, m_unitNames, m_unitIds, GUILayout.Width(80));
                master.name = GUILayout.TextField(master.name);
                foreach (PlayerUserColumn col in m_editData.UserColumns)
                {
                    // Relies on every row holding an entry for every column, as AddNewData,
                    // AddUserColumn and Load provide.
                    master.userData[col] = EditorGUILayout.TextField(master.userData[col], GUILayout.Width(112));
                }
                if (GUILayout.Button("削除", GUILayout.Width(80)))
                {
                    // Recorded now and removed after the loop, because removing from PlayerMaster
                    // during the foreach would throw InvalidOperationException.
                    deleteMaster = master;
                }
                EditorGUILayout.EndHorizontal();
            }

            // 削除指定があったら削除
            if (deleteMaster != null)
            {
                m_editData.PlayerMaster.Remove(deleteMaster);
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
            // A new object per load, so columns from a previous load are not kept.
            m_editData = new PlayerMasterData();
            m_editData.Load();
        }
    }
}
