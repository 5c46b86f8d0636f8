/**
 *  @file	StageDataEditor.cs
 *  @brief	ステージデータ編集用エディタクラス定義ファイル
 *  @date	2013/07/10
 *  @version	1.0
 */ 
using UnityEngine;
using UnityEditor;
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using DrateFen.Tools.Scripts.Collision;
using DrateFen.Tools.Scripts.Stage;

namespace DrateFen.Tools.Editor.StageEditor {
	/// <summary>
	/// ステージ編集用エディタクラス.
	/// </summary>
	class StageDataEditor : EditorWindow {		
		/// <summary>
		/// ステージデータ.
		/// </summary>
		internal StageData StageData { get; private set; }
		/// <summary>
		/// 編集用データ.
		/// </summary>
		private StageData m_editData;
		/// <summary>
		/// スクロールの位置.
		/// </summary>
		private Vector2 m_scrollPosition = new Vector2(0, 0);


		/// <summary>
		/// 起動.
		/// </summary>
		internal void Open(StageData data) {
			// The window keeps the caller's object in StageData, but every field in OnGUI edits
			// m_editData, which is built from it with the StageData(StageData) constructor.
			// Changes reach StageData only through CopyFrom in the two save buttons, so closing
			// the window any other way leaves the caller's object as it was.
			StageData = data;
			m_editData = new StageData(data);
			title = "StageDataEditor";
			this.Show();
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public void OnDisable() {
			// Runs whenever the window is disabled, including after each Close() call in OnGUI. It
			// hands this window to StageEditor.Instance.CloseStageDataEditor, so
			// StageEditor.Instance must exist at that moment.
			StageEditor.Instance.CloseStageDataEditor(this);
		}

		/// <summary>
		/// GUI 更新.
		/// </summary>
		public void OnGUI() {
			// Until Open has been called there is nothing to edit, so the window draws nothing.
			if(m_editData == null) {
				return;
			}

			// Must be paired with EndScrollView at the bottom of OnGUI. Every early exit after
			// this point would break the GUI layout pairing.
			m_scrollPosition = EditorGUILayout.BeginScrollView(	m_scrollPosition );

			// ステージID 入力
			int val = EditorGUILayout.IntField("StageId", m_editData.StageId);
			// A negative entry is ignored and the previous StageId stays. For example, typing -1
			// over 3 keeps 3.
			if(val >= 0) {
				m_editData.StageId = val;
			}
			// prefab 入力欄
			DrawStagePrefabView();			
			// コリジョン入力欄
			DrawCollisionView();
			// レベルスクリプト 入力欄
			DrawLevelScriptView();
			// 出力等の編集用ボタン
			DrawEditButtons();
			GUILayout.Space(20);
			EditorGUILayout.BeginHorizontal();
			// ファイルを出力して保存する
			var stageRoot = GetStageRoot();
			// The GameObject converts to false when no "StageRoot" object is found. The full
			// export therefore needs that object plus all three paths, because it runs the same
			// three save methods as the individual buttons.
			GUI.enabled = stageRoot && !string.IsNullOrEmpty(m_editData.PrefabPath)
					&& !string.IsNullOrEmpty(m_editData.ScriptPath) && !string.IsNullOrEmpty(m_editData.CollisionPath);
			if(GUILayout.Button("ファイルを出力して保存する", GUILayout.Width( 160 ))) {
				SaveStagePrefab();
				SaveStageScript();
				SaveCollisionData();
				// The order is: write the prefab, the script and the collision file, then copy the
				// edit data back and close. If a save throws, the copy and the close do not
				// happen.
				StageData.CopyFrom(m_editData);
				EditorUtility.DisplayDialog("完了", "各種ファイルを出力しました.\n編集データを保存しました.","OK");
				Close();
			}
			// GUI.enabled stays in effect for every following control. Resetting it here keeps the
			// other two buttons clickable.
			GUI.enabled = true;
			// 編集データを保存する
			if(GUILayout.Button("編集データを保存する", GUILayout.Width( 160 ))) {
				StageData.CopyFrom(m_editData);
				EditorUtility.DisplayDialog("完了", "編集データを保存しました.","OK");
				Close();
			}
			// 編集データを破棄する
			if(GUILayout.Button("編集データを破棄する", GUILayout.Width( 160 ))) {
				// DisplayDialog returns true only for the first button ("OK"). Cancel keeps the
				// window open with its edits.
				var result = EditorUtility.DisplayDialog("確認", "保存されていないデータは破棄されます.\nよろしいですか？","OK","キャンセル");
				if(result) {
					Close();
				}
			}
			EditorGUILayout.EndHorizontal();
			EditorGUILayout.EndScrollView();
		}

		/// <summary>
		/// ステージ用ボタン描画処理.
		/// </summary>
		private void DrawEditButtons() {
			EditorGUILayout.BeginHorizontal();
			// プレハブ作成ボタン
			var stageRoot = GetStageRoot();
			// Only the prefab button needs a "StageRoot" object in the scene. The script and
			// collision buttons depend only on their paths being set.
			GUI.enabled = stageRoot && !string.IsNullOrEmpty(m_editData.PrefabPath);
			if(GUILayout.Button("プレハブを作成", GUILayout.Width( 180 ) )) {			
				SaveStagePrefab();
			}
			// ステージ初期化スクリプト出力ボタン
			GUI.enabled = !string.IsNullOrEmpty(m_editData.ScriptPath);
			if(GUILayout.Button("ステージ初期化スクリプトを出力", GUILayout.Width( 180 ) )) {
				SaveStageScript();
			}
			// コリジョンデータ出力ボタン
			GUI.enabled = !string.IsNullOrEmpty(m_editData.CollisionPath);
			if(GUILayout.Button("コリジョンデータを出力", GUILayout.Width( 180 ) )) {
				SaveCollisionData();
			}
			EditorGUILayout.EndHorizontal();
			// Resets the enable state so the placement buttons below are always usable.
			GUI.enabled = true;

			GUILayout.Space(10);
			EditorGUILayout.BeginHorizontal();
			// 敵生成情報作成ボタン
			if(GUILayout.Button("敵を配置", GUILayout.Width(180) )) {
				// 敵情報を作成
				var bpRoot = GetEnemyInfoRoot();
				// Each placement creates the object at the scene root, moves it under its category
				// root (created on demand), and selects it so it can be edited in the Inspector
				// right away.
				var go = new GameObject("Enemy");
				go.AddComponent<EnemyInfo>();
				go.transform.parent = bpRoot.transform;
				Selection.activeGameObject = go;
			}
			if(GUILayout.Button("イベント配置", GUILayout.Width(180) )) {
				// イベント情報を作成
				var root = GetEventInfoRoot();
				var go = new GameObject("Event");
				go.AddComponent<EventInfo>();
				go.transform.parent = root.transform;
				// The cube is a child, so the scale written by OutputStageScript is the Event
				// object's own localScale, not the cube's. Scaling the Event object to 2×1×4
				// outputs 2.00f, 1.00f, 4.00f.
				var goCol = GameObject.CreatePrimitive(PrimitiveType.Cube);
				goCol.name = "CollisionBox";
				goCol.transform.parent = go.transform;
				Selection.activeGameObject = go;
			}
			if(GUILayout.Button("静的オブジェクト配置", GUILayout.Width(180) )) {
				// 静的オブジェクト情報を作成
				var bpRoot = GetStaticObjectInfoRoot();
				var go = new GameObject("StaticObject");
				go.AddComponent<StaticObjectInfo>();
				go.transform.parent = bpRoot.transform;
				Selection.activeGameObject = go;
			}
			EditorGUILayout.EndHorizontal();
			EditorGUILayout.BeginHorizontal();

			if(GUILayout.Button("チーム初期情報を配置", GUILayout.Width(180) )) {
				// チーム情報を作成
				var bpRoot = GetTeamInfoRoot();
				var go = new GameObject("Team");
				var info = go.AddComponent<TeamInfo>();
				// Initial and respawn entries use the same TeamInfo component under the same root.
				// Only Type decides which section of the script each one is written to.
				info.Type = TeamInfo.InfoType.TeamInfoTypeNormal;
				go.transform.parent = bpRoot.transform;
				Selection.activeGameObject = go;
			}
			if(GUILayout.Button("チームリスポーン情報を配置", GUILayout.Width(180) )) {
				// チームリスポーン情報を作成
				var bpRoot = GetTeamInfoRoot();
				var go = new GameObject("TeamRespawn");
				var info = go.AddComponent<TeamInfo>();
				info.Type = TeamInfo.InfoType.TeamInfoTypeRespawn;
				go.transform.parent = bpRoot.transform;
				Selection.activeGameObject = go;
			}
			EditorGUILayout.EndHorizontal();
		}

		/// <summary>
		/// ステージ初期化情報を保存.
		/// </summary>
		private void SaveStageScript() {		
			// FileMode.Create overwrites an existing file. A relative ScriptPath is resolved
			// against the process working directory. Disposing the writer inside the stream's
			// using block flushes the text before the stream closes.
			using(var st = File.Open(	m_editData.ScriptPath, FileMode.Create, FileAccess.Write, FileShare.Read )) {
				using(var writer = new StreamWriter(st)) {
					OutputStageScript(writer);
				}
			}
			EditorUtility.DisplayDialog("完了", "ステージ初期化スクリプトを出力しました.","OK");
		}

		/// <summary>
		/// prefab を保存.
		/// </summary>
		private void SaveStagePrefab(){
			GameObject root = GetStageRoot();
			// CreatePrefab takes the project-relative path that DrawStagePrefabView stores,
			// starting at "Assets". The buttons that call this are enabled only when the root
			// exists.
			PrefabUtility.CreatePrefab(m_editData.PrefabPath, root);
			EditorUtility.DisplayDialog("完了", "ステージプレハブを出力しました.","OK");
		}

		/// <summary>
		/// コリジョンデータ描画処理.
		/// </summary>
		private void DrawCollisionView() {
			EditorGUILayout.BeginHorizontal();
			// The returned text is discarded, so the path cannot be typed in. It only changes
			// through the browse button below.
			EditorGUILayout.TextField("コリジョンデータ", m_editData.CollisionPath);
			if(GUILayout.Button("参照...", GUILayout.Width( 80 ) )) {
				// Clears keyboard focus so that a focused text field does not keep showing its old
				// text after the path changes.
				GUI.FocusControl("");
				string base_d;
				string base_f;
				// With no path yet, the dialog opens in StageEditor.StageDataPath with a name
				// built from the ID. StageId 3 gives "Stage3". Otherwise it starts from the
				// current file's folder and name.
				if(string.IsNullOrEmpty(m_editData.CollisionPath)) {
					base_d = StageEditor.StageDataPath;
					base_f = "Stage" + m_editData.StageId;
				} else {
					base_d = Path.GetDirectoryName(m_editData.CollisionPath);
					base_f = Path.GetFileNameWithoutExtension(m_editData.CollisionPath);
				}
				var path = EditorUtility.SaveFilePanel( "コリジョンデータを指定", base_d, base_f, "cbin" );
				// プロジェクトからの相対パスにして格納し直す
				var assetIndex = path.IndexOf("Master");
				if(assetIndex >= 0) {
					m_editData.CollisionPath = path.Substring( assetIndex );
				}
			}
			EditorGUILayout.EndHorizontal();
		}
		/// <summary>
		/// スクリプトファイル描画処理.
		/// </summary>
		private void DrawLevelScriptView() {
			EditorGUILayout.BeginHorizontal();
			EditorGUILayout.TextField("ステージ初期化スクリプト", m_editData.ScriptPath);
			if(GUILayout.Button("参照...", GUILayout.Width( 80 ) )) {
				GUI.FocusControl("");
				string base_d;
				string base_f;
				if(string.IsNullOrEmpty(m_editData.ScriptPath)) {
					base_d = StageEditor.StageDataPath;
					// The default name adds "_init". StageId 3 gives "Stage3_init.inc". The path
					// is trimmed at "Master" the same way as the collision path.
					base_f = "Stage" + m_editData.StageId + "_init";
				} else {
					base_d = Path.GetDirectoryName(m_editData.ScriptPath);
					base_f = Path.GetFileNameWithoutExtension(m_editData.ScriptPath);
				}
				var path = EditorUtility.SaveFilePanel( "ステージ初期化スクリプトを指定", base_d, base_f, "inc" );
				// プロジェクトからの相対パスにして格納し直す
				var assetIndex = path.IndexOf("Master");
				if(assetIndex >= 0) {
					m_editData.ScriptPath = path.Substring( assetIndex );
				}
			}
			EditorGUILayout.EndHorizontal();
			
			// Unlike the three browsed paths, this path is a free text field that is written
			// straight into the edit data.
			m_editData.ScriptBinPath = EditorGUILayout.TextField("ステージスクリプト", m_editData.ScriptBinPath);
			EditorGUILayout.BeginVertical(GUI.skin.box);
			EditorGUILayout.LabelField("視界配置情報");
			EditorGUILayout.BeginHorizontal();
			EditorGUIUtility.labelWidth = 70;
			// OutputStageScript writes these four values only when both counts are non-zero.
			m_editData.SightCountX = EditorGUILayout.IntField("X配置数", m_editData.SightCountX);
			m_editData.SightCountZ = EditorGUILayout.IntField("Z配置数", m_editData.SightCountZ);
			m_editData.SightOffset = EditorGUILayout.FloatField("オフセット", m_editData.SightOffset);
			m_editData.SightRowOffset = EditorGUILayout.FloatField("偶数行ｵﾌｾｯﾄ", m_editData.SightRowOffset);
			EditorGUILayout.EndHorizontal();
			EditorGUILayout.EndVertical();
		}

		/// <summary>
		/// ステージ用プレハブ描画処理.
		/// </summary>
		private void DrawStagePrefabView() {
			GetStageRoot();
			EditorGUILayout.BeginHorizontal();
			EditorGUILayout.TextField("prefab", m_editData.PrefabPath);
			if(GUILayout.Button("参照...", GUILayout.Width( 80 ) )) {
				GUI.FocusControl("");
				string base_d;
				string base_f;
				if(string.IsNullOrEmpty(m_editData.PrefabPath)) {
					base_d = StageEditor.StageDataPath;
					base_f = "Stage" + m_editData.StageId;
				} else {
					base_d = Path.GetDirectoryName(m_editData.PrefabPath);
					base_f = Path.GetFileNameWithoutExtension(m_editData.PrefabPath);
				}
				var path = EditorUtility.SaveFilePanel( "保存するプレハブを選択", base_d, base_f, "prefab" );
				// プロジェクトからの相対パスにして格納し直す
				var assetIndex = path.IndexOf("Assets");
				if(assetIndex >= 0) {			
					m_editData.PrefabPath = path.Substring( assetIndex );
				}
			}
			EditorGUILayout.EndHorizontal();
		}

		/// <summary>
		/// コリジョンデータ保存処理.
		/// </summary>
		private void SaveCollisionData() {
			// Builds the collision file from the whole open scene, not only from objects under
			// StageRoot.
			var data = new CollisionData();

			// 登録
			foreach(var go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
				// Objects inactive in the hierarchy are not registered.
				if(!go.activeInHierarchy) {
					continue;
				}
				
				// One object can carry both components. It is then registered both as a collision
				// object and as a navigation probe.
				var attr = go.GetComponent<CollisionAttribute>();
				if(attr != null && go.transform != null) {
					data.RegisterObject(go, attr.GetAttribute(), attr.GetUserAttribute(), attr.GroupId);
				}

				var probe = go.GetComponent<NavigationProbe>();
				if(probe != null && go.transform != null) {
					data.RegisterNavigationProbe(go);
				}
			}

			// 出力
			using(var st =  File.Open(m_editData.CollisionPath, FileMode.Create, FileAccess.Write, FileShare.Read)) {
				using(var bw = new BinaryWriter( st )) {
					// The file name without extension is passed to Save.
					// "Master/stage/Stage3.cbin" gives "Stage3". The file itself is overwritten
					// because of FileMode.Create.
					data.Save( bw, Path.GetFileNameWithoutExtension( m_editData.CollisionPath ) );
				}
			}
			Debug.Log("end");
			EditorUtility.DisplayDialog("完了", "コリジョンデータを出力しました.","OK");
		}

		/// <summary>
		/// ステージスクリプト出力.
		/// </summary>
		/// <param name="writer">Writer.</param>
		private void OutputStageScript(StreamWriter writer) {
			// Writes a text script in a fixed order: header, stage ID, team initial positions,
			// team respawns, events, static objects, enemies, optional sight info, then ret().
			writer.WriteLine("[stage_init]");
			writer.WriteLine("");
			writer.WriteLine("\tlvl_StageInfo({0});", m_editData.StageId);
			// チーム情報配置
			var teamInfos = GetTeamInfos();
			if(teamInfos.Count > 0) {		
				writer.WriteLine("");
				writer.WriteLine("\t// 初期配置");
				foreach(var info in teamInfos) {
					if(info.Type != TeamInfo.InfoType.TeamInfoTypeNormal) {
						continue;
					}				
					// InvariantCulture keeps "." as the decimal separator, and "f" uses two
					// decimals. Position x = 1.5 is written as "1.50f". The Y angle is cast to
					// int, which drops the fraction, so 90.7 becomes 90.
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\tlvl_teamInitPos({0},{1:f}f,{2:f}f,{3:f}f,{4:f}f,{5});", info.TeamId,
					   	info.transform.position.x, info.transform.position.y, info.transform.position.z,
						info.Range, (int)info.transform.eulerAngles.y));
				}
				// Both loops walk the same list. All initial entries come before all respawns, and
				// this header is written whenever any TeamInfo exists, even if none is a respawn.
				writer.WriteLine("\t// リスポーン配置");
				foreach(var info in teamInfos) {
					if(info.Type != TeamInfo.InfoType.TeamInfoTypeRespawn) {
						continue;
					}				
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\tlvl_teamRspnPos({0},{1:f}f,{2:f}f,{3:f}f,{4:f}f,{5});", info.TeamId,
					   	info.transform.position.x, info.transform.position.y, info.transform.position.z,
						info.Range, (int)info.transform.eulerAngles.y));
				}
			}
			// イベント記述
			var eventInfos = GetEventInfos();
			if(eventInfos.Count > 0) {	
				writer.WriteLine("");
				writer.WriteLine("\t//イベント配置---start");
				foreach(var info in eventInfos) {
					// Position is written first, then the Event object's localScale as the trigger
					// size.
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\tlvl_EventTriger( {0}, {1:f}f, {2:f}f, {3:f}f, {4:f}f, {5:f}f, {6:f}f, 0.0f );", info.EventId,
				   	info.transform.position.x, info.transform.position.y, info.transform.position.z,
						info.transform.localScale.x, info.transform.localScale.y, info.transform.localScale.z));
				}
				writer.WriteLine("\t//イベント配置---end");
				writer.WriteLine("");
			}
			// 静的オブジェクト記述
			var staticObjectInfos = GetStaticObjectInfos();
			if(staticObjectInfos.Count > 0) {
				writer.WriteLine("");
				writer.WriteLine("\t//静的オブジェクト配置---start");
				foreach(var info in staticObjectInfos) {
					// Each static object is wrapped in its own begin/end pair.
					writer.WriteLine("\tlbl_static_begin();");
					writer.WriteLine(string.Format("\tlbl_staticID( {0} );", info.UnitId));
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\tlbl_static_pos( {0:f}f, {1:f}f, {2:f}f );", 
						info.transform.position.x, info.transform.position.y, info.transform.position.z));
					writer.WriteLine("\tlbl_static_end();");
				}
				writer.WriteLine("\t//静的オブジェクト配置---end");
				writer.WriteLine("");
			}

			// 敵情報記述
			var enemyInfos = GetEnemyInfos();
			if(enemyInfos.Count > 0) {
				writer.WriteLine("");
				writer.WriteLine("\t//エネミー配置 ---start");
				foreach(var info in enemyInfos) {
					writer.WriteLine("");
					writer.WriteLine("\tlvl_pop_begin();");
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\tlvl_pop_pos({0:f}f,{1:f}f,{2:f}f);", 
						info.transform.position.x, info.transform.position.y, info.transform.position.z));
					// These values are ints and are formatted without a culture. The angle is
					// truncated the same way as for teams.
					writer.WriteLine(string.Format("\tlvl_pop_angle({0});", (int)info.transform.eulerAngles.y));
					writer.WriteLine(string.Format("\tlvl_pop_group({0});", info.GroupId));
					writer.WriteLine(string.Format("\tlvl_pop_enemyUnitID({0});", info.UnitId));
					// The unique ID line is written only for the EnemyLuckUnit type.
					if(info.Type == EnemyInfo.EnemyType.EnemyLuckUnit) {
						writer.WriteLine(string.Format("\tlvl_pop_enemyLUID({0});", info.UniqueId));
					}
					writer.WriteLine(string.Format("\tlvl_pop_count({0}, {1});", info.PopMin, info.PopMax));
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\tlvl_pop_interval({0:f}f, {1:f}f);", info.PopIntervalMin, info.PopIntervalMax));
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\tlvl_pop_range({0:f}f);", info.Range));
					writer.WriteLine(string.Format("\tlvl_pop_limit({0});", info.PopLimit));
					writer.WriteLine("\tlvl_pop_end();");
				}
				writer.WriteLine("");
				writer.WriteLine("\t//エネミー配置 ---end");
			}
			// Both counts must be non-zero. With X = 5 and Z = 0, the sight line is left out
			// entirely.
			if(m_editData.SightCountX != 0
				&& m_editData.SightCountZ != 0) {
				writer.WriteLine("");
				writer.WriteLine("\t//視界配置情報");
				writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\tlvl_set_sight_info({0}, {1}, {2:f}f, {3:f}f);"
					, m_editData.SightCountX, m_editData.SightCountZ
					, m_editData.SightOffset, m_editData.SightRowOffset ));
			}
			writer.WriteLine("");
			// Always closes the script, even when no section above was written.
			writer.WriteLine("\tret();");
		}

		/// <summary>
		/// Scans every loaded GameObject. The output order of events in the script follows the
		/// order FindObjectsOfType returns. The bool test is false when the component is absent.
		/// </summary>
		private List<EventInfo> GetEventInfos() {
			var res = new List<EventInfo>();
			foreach(var go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {				
				var info = go.GetComponent<EventInfo>();
				if(info) {					
					res.Add(info);
				}
			}
			return res;
		}

		/// <summary>
		/// Same scan as GetEventInfos, so static objects are written in FindObjectsOfType order.
		/// </summary>
		private List<StaticObjectInfo> GetStaticObjectInfos() {
			var res = new List<StaticObjectInfo>();
			foreach(var go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {				
				var info = go.GetComponent<StaticObjectInfo>();
				if(info) {					
					res.Add(info);
				}
			}
			return res;
		}
				
		/// <summary>
		/// Same scan. Enemies that are not under the EnemyInfo root are still included.
		/// </summary>
		private List<EnemyInfo> GetEnemyInfos() {
			var res = new List<EnemyInfo>();
			foreach(var go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {				
				var info = go.GetComponent<EnemyInfo>();
				if(info) {					
					res.Add(info);
				}
			}
			return res;
		}

		/// <summary>
		/// Same scan. Both initial and respawn entries are returned, and OutputStageScript splits
		/// them by Type.
		/// </summary>
		private List<TeamInfo> GetTeamInfos() {
			var res = new List<TeamInfo>();
			foreach(var go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {				
				var info = go.GetComponent<TeamInfo>();
				if(info) {					
					res.Add(info);
				}
			}
			return res;
		}

		/// <summary>
		/// ステージ情報を取得.
		/// </summary>
		/// <returns>The stage info.</returns>
		private StageInfo GetStageInfo() {
			// Returns the first StageInfo found in scan order, or null when there is none.
			foreach(var go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {				
				var info = go.GetComponent<StageInfo>();
				if(info) {					
					return info;
				}
			}
			return null;
		}
		
		/// <summary>
		/// ステージのルートを取得.
		/// </summary>
		/// <returns>The stage root.</returns>
		private GameObject GetStageRoot() {
			// GameObject.Find matches by name and only finds active objects. The result is null
			// otherwise, which disables the buttons that depend on it.
			return GameObject.Find ("StageRoot");
		}

		/// <summary>
		/// ステージ情報用ルートを取得.
		/// </summary>
		/// <returns>The stage info root.</returns>
		private GameObject GetStageInfoRoot() {
			// Looks the root up by name and creates it at the scene root if it is absent, so
			// repeated placements share one parent. A root that has been deactivated is not found,
			// and a second one with the same name is created.
			var goRoot = GameObject.Find("StageInfo");
			if(goRoot == null) {
				goRoot = new GameObject("StageInfo");
			}
			return goRoot;
		}

		/// <summary>
		/// チーム情報用ルートを取得.
		/// </summary>
		/// <returns>The team info root.</returns>
		private GameObject GetTeamInfoRoot() {
			// Team initial and respawn objects both go under this one root.
			var goRoot = GameObject.Find("TeamInfo");
			if(goRoot == null) {
				goRoot = new GameObject("TeamInfo");
			}
			return goRoot;
		}
		
		/// <summary>
		/// 敵情報用ルートを取得.
		/// </summary>
		/// <returns>The enemy info root.</returns>
		private GameObject GetEnemyInfoRoot() {
			// Parent for objects placed with the enemy button. Found or created the same way as
			// the other roots.
			var goRoot = GameObject.Find("EnemyInfo");
			if(goRoot == null) {
				goRoot = new GameObject("EnemyInfo");
			}
			return goRoot;
		}

		/// <summary>
		/// イベント情報用ルートを取得.
		/// </summary>
		/// <returns>The event info root.</returns>
		private GameObject GetEventInfoRoot() {
			// Parent for Event objects. Their CollisionBox child cubes sit one level below.
			var goRoot = GameObject.Find("EventInfo");
			if(goRoot == null) {
				goRoot = new GameObject("EventInfo");
			}
			return goRoot;
		}
		
		/// <summary>
		/// 静的オブジェクト情報用ルートを取得.
		/// </summary>
		/// <returns>The static object info root.</returns>
		private GameObject GetStaticObjectInfoRoot() {
			// Parent for static objects. Found or created on each placement.
			var goRoot = GameObject.Find("StaticObjectInfo");
			if(goRoot == null) {
				goRoot = new GameObject("StaticObjectInfo");
			}
			return goRoot;
		}
	}
}
