using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using MiniJSON;

namespace DrateFen.Tools.Editor.Master
{
	public class UnitMasterEditor : EditorWindow
	{
		private Dictionary<UnitData, UnitDataEditor> m_unitDataEditors = new Dictionary<UnitData, UnitDataEditor>();
		private Vector2 m_scrollPosition = new Vector2(0, 0);

		private UnitMasterData m_editData;
		static internal UnitMasterEditor Instance { get; private set; }

		[MenuItem("DrateFen/MasterEditor/Unit")]
		public static void Open()
		{
			Instance = EditorWindow.GetWindow<UnitMasterEditor>(false, "UnitMaster", true);
		}

		public void Update()
		{
			if (Instance == null) {
				Instance = this;
			}
		}

		public void OnEnable()
		{
			LoadEditData();
		}

		public void OnGUI()
		{
			EditorGUILayout.BeginHorizontal();
			if (GUILayout.Button("ユニットデータ追加", GUILayout.Width(120))) {
				m_editData.AddNewData();
			}
			if (GUILayout.Button("カラムを追加", GUILayout.Width(120))) {
				var key = string.Format("Column{0}", m_editData.UserColumns.Count);
				for (var n = m_editData.UserColumns.Count + 1; m_editData.FindUserColumn(key) != null; n++) {
					key = string.Format("Column{0}", n);
				}
				m_editData.AddUserColumn(key);
			}
			if (GUILayout.Button("UnitMasterを保存", GUILayout.Width(120))) {
				SaveEditData();
			}
			EditorGUILayout.EndHorizontal();

			ShowUnitDataList();
		}

		void ShowUnitDataList()
		{
			m_scrollPosition = EditorGUILayout.BeginScrollView(m_scrollPosition, false, false);

			EditorGUILayout.BeginHorizontal();
			EditorGUILayout.LabelField("ユニットID", GUILayout.Width(80));
			EditorGUILayout.LabelField("プレハブ");
			for (var i = 0; i < m_editData.UserColumns.Count; i++) {
				m_editData.UserColumns[i].Name = EditorGUILayout.TextField(m_editData.UserColumns[i].Name, GUILayout.Width(80));
				if (GUILayout.Button("x", GUILayout.Width(18))) {
					m_editData.DeleteUserColumn(m_editData.UserColumns[i]);
					i--;
				}
				GUILayout.Space(10);
			}
			EditorGUILayout.LabelField("", GUILayout.Width(80));
			EditorGUILayout.LabelField("", GUILayout.Width(80));
			EditorGUILayout.EndHorizontal();

			UnitData deleteData = null;

			if (m_editData != null) {
				foreach (var data in m_editData.UnitMaster) {
					EditorGUILayout.BeginHorizontal();

					EditorGUILayout.IntField(data.unit_id, GUILayout.Width(80));
					EditorGUILayout.TextField(data.prefab_path);

					foreach (var col in m_editData.UserColumns) {
						data.userData[col] = EditorGUILayout.TextField(data.userData[col], GUILayout.Width(112));
					}

					if (GUILayout.Button("編集", GUILayout.Width(80))) {
						OpenUnitDataEditor(data);
					}
					if (GUILayout.Button("削除", GUILayout.Width(80))) {
						deleteData = data;
					}

					EditorGUILayout.EndHorizontal();
				}
			}

			if (deleteData != null) {
				RemoveUnitData(deleteData);
			}

			EditorGUILayout.EndScrollView();
		}

		void SaveEditData()
		{
			m_editData.Save();
		}

		void LoadEditData()
		{
			if (m_editData != null) {
				RemoveAllUnitData();
			}
			m_editData = new UnitMasterData();
			m_editData.Load();
		}

		void RemoveUnitData(UnitData deleteData)
		{
			CloseUnitDataEditor(deleteData);
			m_editData.UnitMaster.Remove(deleteData);
		}

		void RemoveAllUnitData()
		{
			while (0 < m_editData.UnitMaster.Count) {
				RemoveUnitData(m_editData.UnitMaster[0]);
			}
		}

		internal void OpenUnitDataEditor(UnitData data)
		{
			UnitDataEditor editor;
			if (!m_unitDataEditors.TryGetValue(data, out editor)) {
				editor = ScriptableObject.CreateInstance<UnitDataEditor>();
			}
			m_unitDataEditors[data] = editor;
			editor.Open(data);
		}

		internal void CloseUnitDataEditor(UnitData data)
		{
			UnitDataEditor editor;
			if (m_unitDataEditors.TryGetValue(data, out editor)) {
				editor.Close();
			}
		}

		internal void CloseUnitDataEditor(UnitDataEditor editor)
		{
			if (editor.UnitData != null) {
				m_unitDataEditors.Remove(editor.UnitData);
			}
			Repaint();
		}
	}
}
