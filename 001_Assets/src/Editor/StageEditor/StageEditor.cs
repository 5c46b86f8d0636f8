/*
 * Runs an editor window that keeps a table of stage records plus user-defined text columns, and
 * saves them both as XML edit data and as a StageMaster JSON file. OnEnable makes sure the data
 * folder exists and then loads the XML. OnGUI draws the toolbar buttons and the table each frame.
 * Each stage's detail window is kept in a dictionary keyed by its StageData. Entries are added by
 * OpenStageDataEditor and removed when CloseStageDataEditor receives the editor. The static
 * Instance is set by Open and set again in Update if it is null.
 */
#pragma warning disable 618
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEditor;

namespace DrateFen.Tools.Editor.StageEditor
{
    /// <summary>
    /// ステージエディタ.
    /// </summary>
    public class StageEditor : EditorWindow
    {
		/// <summary>
		/// このウィンドウのインスタンス.
		/// </summary>
		/// <value>The instance.</value>
		internal static StageEditor Instance { get; private set; }

		/// <summary>
		/// ステージデータのパス.
		/// </summary>
		internal static string StageDataPath {
			get {
				// A relative path, so it resolves against the editor process's current directory;
				// both data paths return the same folder, so the XML and the JSON end up side by
				// side.
				return "Master/";
			}
		}

		/// <summary>
		/// ステージエディタデータのパス.
		/// </summary>
		/// <value>The stage edit data path.</value>
		internal static string StageEditDataPath
		{
			get
			{
				return "Master/";
				                }
		}

        /// <summary>
        /// ステージエディタのデータファイル名.
        /// </summary>
        /// <value>The name of the stage edit file.</value>
        private static string StageEditFile
        {
            get
            {
                return StageEditDataPath + "StageEditData.xml";
            }
        }

		/// <summary>
		/// Gets the name of the json file.
		/// </summary>
		/// <value>The name of the json file.</value>
		private static string JsonFilename {
			get {
				return StageDataPath + "StageMaster.json";
			}
		}
		
		/// <summary>
		/// ステージエディタを開く.
		/// </summary>
		[MenuItem("DrateFen/StageEditor")]
        public static void Open()
        {
			// GetWindow focuses an existing StageEditor window or creates one; false makes it a
			// normal dockable window rather than a utility window.
			Instance = EditorWindow.GetWindow<StageEditor>(false, "StageEditor", true);
        }

		/// <summary>
		/// 更新時に開いているかを確認します.
		/// </summary>
		public void Update()
		{
			// Restores the static reference for an open window when Instance is null, for example
			// when the window was shown without going through Open.
			if (Instance == null)
			{
				Instance = this;
			}
		}

        /// <summary>
        /// ウィンドウが開いたときに呼ばれます.
        /// </summary>
        public void OnEnable()
        {
			// The folders must exist before any save, because File.Open with FileMode.Create fails
			// on a missing directory.
			if (!Directory.Exists(StageDataPath))
			{
				Directory.CreateDirectory(StageDataPath);
			}

			if (!Directory.Exists(StageEditDataPath))
			{
				Directory.CreateDirectory(StageEditDataPath);
			}

            LoadEditData();
        }

		/// <summary>
		/// エディタ画面.
		/// </summary>
		public void OnGUI()
		{
            EditorGUILayout.BeginHorizontal();
            if (GUILayout.Button("ステージデータ追加", GUILayout.Width(120)))
            {
                m_editData.AddNewStage();
            }
            if (GUILayout.Button("カラムを追加", GUILayout.Width(120)))
            {
                // Picks an unused name by starting at Column{count} and then trying count+1,
                // count+2 and so on; with Column0 and Column2 present, Column2 is taken, so the
                // name becomes Column3.
                string name = string.Format("Column{0}", m_editData.UserColumns.Count);
                for (int n = m_editData.UserColumns.Count + 1; m_editData.FindUserColumn(name) != null; n++)
                {
                    name = string.Format("Column{0}", n);
                }
                m_editData.AddUserColumn(name);
            }
            if (GUILayout.Button("StageMasterを保存", GUILayout.Width(120)))
            {
                // Writes both the XML edit data and the JSON master before the dialog confirms.
                this.SaveEditData();
                EditorUtility.DisplayDialog("完了", "StageMasterを保存しました.", "OK");
            }
            EditorGUILayout.EndHorizontal();

			ShowStageDataList();

			GUI.enabled = true;
        }

        /// <summary>
        /// 編集データを保存.
        /// </summary>
        private void SaveEditData()
        {
            // Called before the XmlSerializer writes, mirroring the OnDeserialize call made after
            // reading in LoadEditData.
            m_editData.OnSerialize();

            // FileMode.Create truncates any existing file, so the whole edit data is rewritten on
            // each save.
            using (Stream stream = File.Open(StageEditFile, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                // LoadEditData reads with the same Encoding.Default, so writer and reader agree on
                // the encoding.
                using (StreamWriter sw = new StreamWriter(stream, Encoding.Default))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(StageEditData));
                    serializer.Serialize(sw, m_editData);
                }
            }

			RootObject stageMaster = new RootObject();

			foreach (StageData stage in m_editData.Stages) {
				// Trims the asset path down to a Resources-relative path:
				// "Assets/Resources/Stage/S1.prefab" finds "Resources" at 7, and adding 10 skips
				// "Resources/". Without "Resources", adding 7 skips "Assets/". Stages whose path
				// has neither are left out of the master.
				int index = stage.PrefabPath.IndexOf ("Resources");
				if (index < 0) {
					index = stage.PrefabPath.IndexOf ("Assets");
					if (index < 0) {
						continue;
						                  }
					index += 7;
				} else {
					index += 10;
				}

				// Continuing the example, "Stage/S1.prefab" loses its extension and becomes
				// "Stage/S1".
				string prefabPath = stage.PrefabPath.Substring (index);
				index = prefabPath.LastIndexOf (".prefab");
				prefabPath = prefabPath.Remove (index);

				string scriptPath = "";
				if (!string.IsNullOrEmpty (stage.ScriptBinPath)) {
					scriptPath = "script/" + stage.ScriptBinPath;
				}

				string collisionFilename = "";
				if (!string.IsNullOrEmpty (stage.CollisionPath)) {
					// Keeps only the file name and swaps the extension, so "Col/stage1.obj"
					// becomes "collision/stage1.cbin".
					collisionFilename = "collision/" + Path.GetFileNameWithoutExtension (stage.CollisionPath) + ".cbin";
				}

				// SightCountZ is stored in sight_count_z and later written under the key
				// "sight_count_y".
				Record record = new Record (stage.StageId, prefabPath, scriptPath, collisionFilename, 
					                       stage.SightCountX, stage.SightCountZ, stage.SightOffset, stage.SightRowOffset);
				record.userData = stage.userData;
				stageMaster.StageMaster.Add (record);
			}

			// The JSON is built by hand: string fields go through EscapeJson, stage_id is written
			// as a bare number, and the sight values are written as quoted strings.
			using (Stream stream = File.Open (JsonFilename, FileMode.Create, FileAccess.Write, FileShare.Read)) {
				using (StreamWriter sw = new StreamWriter (stream)) {
					sw.WriteLine ("{");
					sw.WriteLine ("\t\"StageMaster\":[");
					foreach (var record in stageMaster.StageMaster) {
						sw.Write ("\t\t{");
						sw.Write ("\"stage_id\":{0}, \"prefab_path\":\"{1}\", \"script_path\":\"{2}\", \"collision_path\":\"{3}\", \"sight_count_x\":\"{4}\", \"sight_count_y\":\"{5}\", \"sight_offset\":\"{6}\", \"sight_row_offset\":\"{7}\"", 
							record.stage_id, Master.UnitMasterData.EscapeJson (record.prefab_path), Master.UnitMasterData.EscapeJson (record.script_path), Master.UnitMasterData.EscapeJson (record.collision_path), record.sight_count_x, record.sight_count_z, record.sight_offset, record.sight_row_offset);
						// Each user column becomes one more key on the record, using the column
						// name as the key and the cell text as the value.
						foreach (var pair in record.userData) {
							sw.Write (", \"{0}\":\"{1}\"", Master.UnitMasterData.EscapeJson (pair.Key.Name), Master.UnitMasterData.EscapeJson (pair.Value));
						}
						// Writes a comma after every record except the last one, so the array
						// stays valid JSON; when the list is empty the loop body never runs.
						sw.WriteLine (record == stageMaster.StageMaster [stageMaster.StageMaster.Count - 1] ? "}" : "},");
					} // for
					sw.WriteLine ("\t]");
					sw.WriteLine ("}");
				}
			}
        }

		/// <summary>
		/// 編集データを読み込み.
		/// </summary>
		private void LoadEditData()
		{
			// A reload first removes every stage through RemoveStageData, so their open detail
			// windows are closed before the old data is dropped.
			if (m_editData != null)
			{
				this.RemoveAllStageData();
				m_editData = null;
			}

            if (File.Exists(StageEditFile))
            {
                using (Stream stream = File.Open(StageEditFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(StageEditData));
                        m_editData = serializer.Deserialize(sr) as StageEditData;
                    }
                }

                // A null result leaves the window with fresh, empty edit data instead of a null
                // reference.
                if (m_editData == null)
                {
                    m_editData = new StageEditData();
                }
                else
                {
                    m_editData.OnDeserialize();
                }
            }
            else
            {
                m_editData = new StageEditData();
            }
        }

		/// <summary>
		/// ステージデータリストの表示.
		/// </summary>
		private void ShowStageDataList()
		{
			// The scroll position is kept in a field so that it survives between OnGUI calls.
			m_scrollPosition = EditorGUILayout.BeginScrollView(m_scrollPosition, false, false);

            EditorGUILayout.BeginHorizontal();
			EditorGUILayout.LabelField("ステージID", GUILayout.Width(80));
			EditorGUILayout.LabelField("プレハブ");

            // ユーザーカラムの表示.
            if ( m_editData == null ) return;
            // Header cells edit each column's Name in place; after a delete, i is decremented so
            // the column that moves into slot i is not skipped.
            for (int i = 0; i < m_editData.UserColumns.Count; i++)
            {
                m_editData.UserColumns[i].Name = EditorGUILayout.TextField(m_editData.UserColumns[i].Name, GUILayout.Width(80));

                if (GUILayout.Button("x", GUILayout.Width(18)))
                {
                    m_editData.DeleteUserColumn(m_editData.UserColumns[i]);
                    i--;
                }

                GUILayout.Space(10);
            }

            EditorGUILayout.LabelField("", GUILayout.Width(80));
			EditorGUILayout.LabelField("", GUILayout.Width(80));
            EditorGUILayout.EndHorizontal();

            // Deletion waits until after the loop, because removing from Stages inside the foreach
            // would invalidate the enumerator.
            StageData deleteData = null;

			foreach (StageData stageData in m_editData.Stages)
			{
                EditorGUILayout.BeginHorizontal();

                // The values returned by IntField and TextField are discarded, so the ID and
                // prefab path show here without saving edits; changes go through the detail
                // window.
                EditorGUILayout.IntField(stageData.StageId, GUILayout.Width(80));
				EditorGUILayout.TextField(stageData.PrefabPath);

                // ユーザーカラムの表示.
                foreach (StageUserColumn userColumn in m_editData.UserColumns)
                {
                    // Edited cells are written back into the stage's userData, keyed by the column
                    // object rather than by its name.
                    stageData.userData[userColumn] = EditorGUILayout.TextField(stageData.userData[userColumn], GUILayout.Width(112));
                }

				if (GUILayout.Button("編集", GUILayout.Width(80)))
				{
					OpenStageDataEditor(stageData);
				}
                if (GUILayout.Button("削除", GUILayout.Width(80)))
                {
                    deleteData = stageData;
                }

				EditorGUILayout.EndHorizontal();
			}

            if ( deleteData != null )
            {
                RemoveStageData(deleteData);
            }

			EditorGUILayout.EndScrollView();
		}

        /// <summary>
        /// ステージデータの削除.
        /// </summary>
        /// <param name="deleteData">Delete data.</param>
        private void RemoveStageData(StageData deleteData)
        {
            // Closes the stage's detail window before the stage leaves the list.
            this.CloseStageDataEditor(deleteData);
            m_editData.Stages.Remove(deleteData);
        }

		/// <summary>
		/// ステージデータを全削除.
		/// </summary>
		private void RemoveAllStageData()
		{
			// Removes from the front until the list is empty, and each removal closes that stage's
			// window.
			while (m_editData.Stages.Count > 0)
			{
				RemoveStageData(m_editData.Stages[0]);
			}
		}

		/// <summary>
		/// ステージデータエディタを開く.
		/// </summary>
		/// <param name="data">Data.</param>
		internal void OpenStageDataEditor(StageData data)
		{
			StageDataEditor editor;
			// Reuses the editor already mapped to this stage, so each StageData has at most one
			// detail window.
			if (!m_stageDataEditors.TryGetValue(data, out editor))
			{
				editor = ScriptableObject.CreateInstance<StageDataEditor>();
			}
			m_stageDataEditors[data] = editor;

			editor.Open(data);
		}

		/// <summary>
		/// ステージデータエディタを閉じます.
		/// </summary>
		/// <param name="data">Data.</param>
		internal void CloseStageDataEditor(StageData data)
		{
			StageDataEditor editor;
			if (m_stageDataEditors.TryGetValue(data, out editor))
			{
				// The dictionary entry stays in place here; only the overload that takes the
				// editor removes it.
				editor.Close();
			}
		}

		/// <summary>
		/// ステージデータエディタを閉じます.
		/// </summary>
		/// <param name="editor">Editor.</param>
		internal void CloseStageDataEditor(StageDataEditor editor)
		{
			// A null StageData is skipped, because Dictionary.Remove throws on a null key; Repaint
			// then refreshes the list.
			if (editor.StageData != null)
			{
				m_stageDataEditors.Remove(editor.StageData);
			}
			Repaint();
		}

        private StageEditData m_editData;
        /// <summary>
        /// Maps each stage to its open detail window.
        /// </summary>
        private Dictionary<StageData, StageDataEditor> m_stageDataEditors = new Dictionary<StageData, StageDataEditor>();
		private Vector2 m_scrollPosition = new Vector2();
    }
}
