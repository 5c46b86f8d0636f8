/*
 * Provides an editor window for editing a list of bullet records stored in
 * Master/BulletMaster.json. BulletMasterData holds the records plus user-defined columns; it loads
 * them with MiniJSON and writes the file back by hand. Each BulletData keeps its extra values in a
 * dictionary keyed by the BulletUserColumn object, so renaming a column keeps its values.
 * BulletMasterEditor loads a fresh BulletMasterData when enabled and rebuilds the unit id choices
 * from UnitMasterData while drawing. It edits the records in place until the save button is
 * pressed.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.Master
{
	// コラム設定 カスタム指定可能な設計にする
	public class BulletUserColumn
	{
		public string Name { get; set; }
	}

	/// <summary>
	/// バレットデータ
	/// </summary>
	public class BulletData
	{
		public int bullet_id { get; set; }
		public int unit_id { get; set; }
		public float life_time { get; set; }
		public float speed { get; set; }

		/// <summary>
		/// Keys compare by object reference, since BulletUserColumn defines no equality of its own,
		/// so a column's Name can change without losing its values.
		/// </summary>
		public Dictionary<BulletUserColumn, string> userData { get; private set; }

		public BulletData ()
		{
			bullet_id = 0;
			unit_id = 0;
			life_time = 0f;
			speed = 0f;
			userData = new Dictionary<BulletUserColumn, string>();
		}

		internal BulletData (int id) : this()
		{
			bullet_id = id;
		}

	}

	// バレットマスターデータ
	public class BulletMasterData
	{

		private static string JsonFilename
		{
			// A relative path, so File.Open resolves it against the process's current working
			// directory.
			get { return "Master/BulletMaster.json"; }
		}

		// maste data
		public List<BulletData> BulletMaster { get; private set; }
		public List<BulletUserColumn> UserColumns { get; private set; }

		private DateTime m_updateDate;

		// ctor
		public BulletMasterData()
		{
			BulletMaster = new List<BulletData>();
			UserColumns = new List<BulletUserColumn>();
			m_updateDate = DateTime.MinValue;
		}

		internal void AddNewData ()
		{
			// The new id is one above the largest existing id, counting from 0: an empty list
			// gives 1, and ids 3 and 7 give 8.
			int max = 0;
			foreach (BulletData data in BulletMaster) {
				if (max < data.bullet_id) {
					max = data.bullet_id;
				}
			}

			// 自動で追加する
			var bullet = new BulletData (max + 1);
			BulletMaster.Add (bullet);
			// Each existing user column gets an empty value so the editor can index userData for
			// every column.
			foreach (var col in UserColumns) {
				bullet.userData [col] = "";
			}
		}

		/// <summary>
		/// Matches by Name and returns null when no column has that name; with duplicate names, the
		/// first one wins.
		/// </summary>
		internal BulletUserColumn FindUserColumn (string key)
		{
			return UserColumns.Find (col => col.Name == key);
		}

		internal BulletUserColumn AddUserColumn (string key)
		{
			var add = new BulletUserColumn ();
			add.Name = key;
			UserColumns.Add (add);
			// データにも追加する
			foreach (var data in BulletMaster) {
				data.userData [add] = "";
			}
			return add;
		}

		internal void DeleteUserColumn (BulletUserColumn col)
		{
			// Removing the column object from every record keeps userData in step with
			// UserColumns.
			UserColumns.Remove (col);
			foreach (var data in BulletMaster)
			{
				data.userData.Remove (col);
			}
		}

		#region save & load

		internal void Load ()
		{
			// Throws if the file is missing; records are appended to BulletMaster rather than
			// replacing it, and LoadEditData calls this on a fresh instance.
			using (var stream = File.Open (JsonFilename, FileMode.Open)) {
				using (var reader = new StreamReader (stream)) {
					var text = reader.ReadToEnd ();
					var dic = Json.Deserialize (text) as Dictionary<string, object>;
					var bullets = (List<object>)dic ["BulletMaster"];

					foreach (Dictionary<string, object> bulletDic in bullets) {
						var bullet = new BulletData();
						// Values are parsed from their string form, so both the quoted strings and
						// the bare number that Save writes are accepted.
						bullet.bullet_id = Int32.Parse (bulletDic ["bullet_id"].ToString ());
						bullet.unit_id = Int32.Parse (bulletDic ["unit_id"].ToString ());
						bullet.life_time = Single.Parse (bulletDic ["life_time"].ToString ());
						bullet.speed = Single.Parse (bulletDic ["speed"].ToString ());

						foreach (var x in bulletDic) {
							if (x.Key == "bullet_id") continue;
							if (x.Key == "unit_id") continue;
							if (x.Key == "life_time") continue;
							if (x.Key == "speed") continue;

							// user columns
							var col = FindUserColumn (x.Key);
							if (col == null) {
								col = AddUserColumn (x.Key);
							}
							bullet.userData [col] = x.Value.ToString ();
						}
						
						BulletMaster.Add (bullet);
					}

					// update timestamp
					m_updateDate = File.GetLastWriteTime (JsonFilename);
				}
			}
		}

		internal void Save ()
		{
			using (var stream = File.Open (JsonFilename, FileMode.Create, FileAccess.Write, FileShare.Read)) {
				using (var writer = new StreamWriter (stream, Encoding.UTF8)) {
					writer.WriteLine ("{");
					writer.WriteLine ("\t\"BulletMaster\":[");
					foreach (var each in BulletMaster) {
						writer.Write ("\t\t{");
						// bullet_id is written as a bare number and the other fixed fields as
						// quoted strings; Load parses either form.
						writer.Write ("\"bullet_id\":{0}, \"unit_id\":\"{1}\", \"life_time\":\"{2}\", \"speed\":\"{3}\"",
						              each.bullet_id, each.unit_id, each.life_time, each.speed);
						foreach (var col in each.userData) {
							// Only user column keys and values go through
							// UnitMasterData.EscapeJson; the fixed fields do not.
							writer.Write (", \"{0}\":\"{1}\"", UnitMasterData.EscapeJson (col.Key.Name), UnitMasterData.EscapeJson (col.Value));
						}
						// Compares with the last record by reference, so only that record ends
						// without a comma.
						writer.WriteLine (each == BulletMaster [BulletMaster.Count - 1] ? "}" : "},");
					}
					writer.WriteLine ("\t]");
					writer.WriteLine ("}");
				}
			}
		}
		#endregion
	}

	public class BulletMasterEditor : EditorWindow
	{

		/// <summary>
		/// Set by Open and, when null, by the next Update, so static callers can reach the open
		/// window.
		/// </summary>
		internal static BulletMasterEditor Instance { get; private set; }

		private BulletMasterData m_editData;
		private Vector2 m_scrollPosition = new Vector2();

		private UnitMasterData m_unitMaster;
		private string[] m_unitNames;
		private int[] m_unitIds;

		#region メソッド 
		[MenuItem("DrateFen/MasterEditor/Bullet")]
		public static void Open ()
		{
			Instance = EditorWindow.GetWindow<BulletMasterEditor> (false, "BulletMaster", true);
		}

		/// <summary>
		/// バレットマスターウィンドウの更新処理
		/// </summary>
		public void Update ()
		{
			if (Instance == null) {
				Instance = this;
			}
		}

		public void OnEnable ()
		{
			LoadEditData ();
		}

		public void OnGUI ()
		{
			// Called on every OnGUI pass so the unit id popup follows changes to the unit master.
			RefreshUnitMaster();
			
			EditorGUILayout.BeginHorizontal ();
			if (GUILayout.Button ("バレットデータ追加", GUILayout.Width (120))) {
				m_editData.AddNewData ();
			}
			if (GUILayout.Button ("カラムを追加", GUILayout.Width (120))) {
				// Tries Column{count}, then count+1, count+2 and so on until a name is unused; for
				// example, with Column1 and Column2 present, Column2 is taken and Column3 is
				// chosen.
				string key = string.Format ("Column{0}", m_editData.UserColumns.Count);
				for (int n = m_editData.UserColumns.Count + 1; m_editData.FindUserColumn (key) != null; n++) {
					key = string.Format ("Column{0}", n);
				}
				m_editData.AddUserColumn(key);
			}
			if (GUILayout.Button ("BulletMasterを保存", GUILayout.Width (120))) {
				SaveEditData ();
			}
			EditorGUILayout.EndHorizontal ();

			ShowBulletDataList ();
		}
		
		private void RefreshUnitMaster()
		{
			if (m_unitMaster == null) {
				m_unitMaster = new UnitMasterData();
			}
			// The arrays are rebuilt only when Refresh returns true, and the popup labels each
			// unit by its id as text.
			if (m_unitMaster.Refresh()) {
				m_unitNames = new string[m_unitMaster.UnitMaster.Count];
				m_unitIds = new int[m_unitMaster.UnitMaster.Count];
				for(int i = 0; i<m_unitMaster.UnitMaster.Count ; i++) {
					m_unitNames[i]=m_unitMaster.UnitMaster [i].unit_id.ToString ();
					m_unitIds[i]=m_unitMaster.UnitMaster [i].unit_id;
				}
			}
		}
		
		#region data edit
		private void ShowBulletDataList ()
		{
			m_scrollPosition = EditorGUILayout.BeginScrollView (m_scrollPosition, false, false);
			EditorGUILayout.BeginHorizontal ();
			EditorGUILayout.LabelField ("エネミーID", GUILayout.Width(80));
			EditorGUILayout.LabelField ("ユニットID", GUILayout.Width (80));
			EditorGUILayout.LabelField ("寿命", GUILayout.Width (80));
			EditorGUILayout.LabelField ("スピード");

			for (int i=0; i<m_editData.UserColumns.Count; i++) {
				// Editing renames the column object in place, so every record's value stays
				// attached to it.
				m_editData.UserColumns [i].Name = EditorGUILayout.TextField (m_editData.UserColumns [i].Name, GUILayout.Width (80));
				if (GUILayout.Button ("x", GUILayout.Width (18))) {
					m_editData.DeleteUserColumn (m_editData.UserColumns [i]);
					// Step back because the removal shifts the next column into index i.
					i--;
				}
				GUILayout.Space (10);
			}
			EditorGUILayout.LabelField ("", GUILayout.Width (80));
			EditorGUILayout.EndHorizontal ();
			
			BulletData delete = null;
			foreach (var bullet in m_editData.BulletMaster) {
				EditorGUILayout.BeginHorizontal ();

				var val = EditorGUILayout.IntField (bullet.bullet_id, GUILayout.Width (80));
				// A negative id typed into the field is ignored and the old id is kept.
				if (val >= 0) bullet.bullet_id = val;

				bullet.unit_id = EditorGUILayout.IntPopup (bullet.unit_id, m_unitNames, m_unitIds, GUILayout.Width (80));
				bullet.life_time = EditorGUILayout.FloatField (bullet.life_time, GUILayout.Width (80));
				bullet.speed = EditorGUILayout.FloatField (bullet.speed);

				foreach (var col in m_editData.UserColumns) {
					bullet.userData [col] = EditorGUILayout.TextField(bullet.userData[col], GUILayout.Width(80+32));
				}

				if (GUILayout.Button ("削除", GUILayout.Width (80))) {
					// Deletion waits until after the loop, since removing from BulletMaster while
					// enumerating it would throw.
					delete = bullet;
				}
				EditorGUILayout.EndHorizontal ();
			}

			if (delete != null) {
				m_editData.BulletMaster.Remove (delete);
			}
			EditorGUILayout.EndScrollView ();

		}
	
		private void SaveEditData ()
		{
			m_editData.Save ();
		}

		private void LoadEditData ()
		{
			// A new instance is needed because Load appends to whatever lists already exist.
			m_editData = new BulletMasterData ();
			m_editData.Load ();
		}
		#endregion

		#endregion
	}
}
