/*
 * Hosts the character editor window, which keeps one CharacterEditorData holding the local-memory
 * variables and the root state graph and shows that graph through the base editor's Holder.
 * Toolbar buttons reset, load, save, edit local memory and export a .mos script. Loading
 * deserializes XML and then runs OnDeserialize so that menus, titles and Holder are set up; saving
 * runs OnSerialize first and then writes XML. Script export registers each local-memory variable
 * with a ScriptBuilder before building from the Holder graph.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using DrateFen.Tools.Editor.NodeBase;
using System.IO;
using System.Xml.Serialization;

namespace DrateFen.Tools.Editor.CharacterEditor
{
	/// <summary>
	/// CharacterEditorデータクラス
	/// </summary>
	public class CharacterEditorData
	{
		public LocalMemoryData LocalMemory{ get; set;}
		public CharacterStateWindow State{ get; set; }
		/// <summary>
		/// Builds an empty document whose root state window is initialized and given the top-level
		/// node menu before use.
		/// </summary>
		public CharacterEditorData()
		{
			LocalMemory = new LocalMemoryData();
			State = new CharacterStateWindow();
			State.Title = "CharacterEditor";
			State.Name = "CharacterEditor";
			State.OnInitialize();
			State.SetMenu(new TopNodeMenu());
		}
		/// <summary>
		/// シリアライズ直前処理
		/// </summary>
		internal void OnSerialize()
		{
			State.OnSerialize();
		}
		/// <summary>
		/// デシリアライズ直後処理
		/// </summary>
		internal void OnDeserialize()
		{
			// After loading, the root gets the top menu and a fixed title, and SetupMenu then
			// gives nested state windows the ordinary node menu.
			State.SetMenu(new TopNodeMenu());
			State.OnDeserialize();
			State.Title = "CharacterEditor";
			State.Name = "CharacterEditor";
			SetupMenu(State);
		}
		/// <summary>
		/// Recurses depth-first: each StateWindow that FindNode returns under state gets a
		/// NodeMenu, then its own state windows are visited.
		/// </summary>
		private void SetupMenu(NodeBase.StateWindow state)
		{
			List<NodeBase.StateWindow> lstState = state.FindNode<NodeBase.StateWindow>();
			foreach (NodeBase.StateWindow child in lstState)
			{
				child.SetMenu(new NodeMenu());

				SetupMenu(child);
			}
		}
	}

	/// <summary>
	/// CharacterEditor
	/// </summary>
	public class CharacterEditor : DrateFen.Tools.Editor.NodeBase.NodeBaseEditor
	{
		static readonly string CommonFilename = "Master/CommonCharacterLocalMemoryMap.xml";
		[MenuItem("DrateFen/CharacterEditor")]
		public static void Open()
		{
			GetWindow<CharacterEditor>(false, "CharacterEditor", true);
		}

		// このエディタで編集しているデータ
		private CharacterEditorData m_editData = null;
		/// <summary>
		/// Path of the file last opened or saved; empty means overwrite-save and closing fall back
		/// to the save dialog.
		/// </summary>
		private string m_editFile = "";
		private bool m_debugMode = false;
		private LocalMemoryEditor m_localMemoryEditor = null;

		private void OnSerialize()
		{
			m_editData.OnSerialize();
		}
		private void OnDeserialize()
		{
			m_editData.OnDeserialize();
			// The window draws Holder, so Holder must point at the state that was just loaded.
			Holder = m_editData.State;
		}
		private void Initialize()
		{
			m_editFile = "";
			m_editData = new CharacterEditorData();
			Holder = m_editData.State;
			// The local-memory editor was opened on the previous document's data, so it is closed
			// and dropped.
			if (m_localMemoryEditor != null)
			{
				m_localMemoryEditor.Close();
				m_localMemoryEditor = null;
			}
		}
		/// <summary>
		/// 有効になった時
		/// </summary>
		public override void OnEnable ()
		{
			base.OnEnable ();
			Initialize();
		}
		/// <summary>
		/// 無効になった
		/// </summary>
		public override void OnDisable ()
		{
			base.OnDisable ();
			// Closing asks whether to save; with no path yet this goes through the save dialog,
			// which the user may cancel.
			if (EditorUtility.DisplayDialog("CharacterEditor", "終了します。\n保存しますか？", "YES", "NO"))
			{
				if (string.IsNullOrEmpty(m_editFile))
				{
					SaveEditFile();
				}
				else
				{
					SaveEditFile(m_editFile);
				}
			}
			if (m_localMemoryEditor != null)
			{
				m_localMemoryEditor.Close();
				m_localMemoryEditor = null;
			}
		}

		/// <summary>
		/// GUI表示処理
		/// </summary>
		public override void OnGUI ()
		{
			base.OnGUI ();

			EditorGUILayout.BeginHorizontal();
			if (GUILayout.Button("新規作成", GUILayout.Width(80)))
			{
				Initialize();
			}
			if (GUILayout.Button("開く", GUILayout.Width(80)))
			{
				string file_path = EditorUtility.OpenFilePanel("編集ファイルを開く", "Master", "xml");
				if (!string.IsNullOrEmpty(file_path))
				{
					using (Stream stream = File.Open(file_path, FileMode.Open, FileAccess.Read, FileShare.Read))
					{

						// デシリアライズ
						try
						{
							XmlSerializer xml = new XmlSerializer(typeof(CharacterEditorData));
							m_editData = xml.Deserialize(stream) as CharacterEditorData;
						}
						catch
						{
							// If the file does not read as a full CharacterEditorData, it is read
							// again from the start as a bare CharacterStateWindow and wrapped in a
							// new document, whose constructor supplies empty local memory.
							stream.Seek(0, SeekOrigin.Begin);
							XmlSerializer xml = new XmlSerializer(typeof(CharacterStateWindow));
							m_editData = new CharacterEditorData { State = xml.Deserialize(stream) as CharacterStateWindow };
						}
					}
					// The path is stored before OnDeserialize, and any open local-memory editor is
					// then closed because it holds the old data.
					m_editFile = file_path;
					OnDeserialize();
					if (m_localMemoryEditor != null)
					{
						m_localMemoryEditor.Close();
						m_localMemoryEditor = null;
					}
				}
			}
			if (GUILayout.Button("上書き保存", GUILayout.Width(80)))
			{
				if (string.IsNullOrEmpty(m_editFile))
				{
					SaveEditFile();
				}
				else
				{
					SaveEditFile(m_editFile);
				}
			}
			if (GUILayout.Button("保存", GUILayout.Width(80)))
			{
				SaveEditFile();
			}
			if (GUILayout.Button("ローカルメモリ", GUILayout.Width(100)))
			{
				if (m_localMemoryEditor == null)
				{
					// Created once and reused; each click reopens it on the current document's
					// local memory with the shared common map file.
					m_localMemoryEditor = ScriptableObject.CreateInstance<LocalMemoryEditor>();
				}
				m_localMemoryEditor.Open(m_editData.LocalMemory, CommonFilename);
			}
			if (GUILayout.Button("スクリプトを出力", GUILayout.Width(100)))
			{
				OutputScript();
			}
			// Debug mode only takes effect at export, where it is passed to the ScriptBuilder.
			m_debugMode = EditorGUILayout.Toggle(m_debugMode, GUILayout.Width(12));
			EditorGUILayout.LabelField("DebugMode");
			EditorGUILayout.EndHorizontal();
		}
		private void SaveEditFile()
		{
			string file_path = EditorUtility.SaveFilePanel("保存先を開く", "", "CharacterEditor", "xml");
			if (!string.IsNullOrEmpty(file_path))
			{
				m_editFile = file_path;
				SaveEditFile(m_editFile);
			}
		}
		private void SaveEditFile(string filename)
		{
			// OnSerialize runs before the graph is written so the state window can prepare itself
			// for XmlSerializer.
			OnSerialize();
			// FileMode.Create truncates an existing file.
			using (Stream stream = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				// シリアライズ
				XmlSerializer xml = new XmlSerializer(typeof(CharacterEditorData));
				xml.Serialize(stream, m_editData);
			}
		}
		private void OutputScript()
		{
			// The export dialog starts in the edit file's folder and suggests its base name with a
			// .mos extension; for an unsaved document both are empty.
			string dir = string.IsNullOrEmpty(m_editFile) ? "" : System.IO.Path.GetDirectoryName(m_editFile);
			string file_path = EditorUtility.SaveFilePanel("保存先を開く", dir, System.IO.Path.GetFileNameWithoutExtension(m_editFile), "mos");
			if (!string.IsNullOrEmpty(file_path))
			{
				ScriptBuilder builder = new ScriptBuilder(file_path, CommonFilename, m_debugMode);
				// All local-memory variables are added to the builder before BuildScript walks the
				// graph.
				foreach (ScriptVariable variable in m_editData.LocalMemory.Variables)
				{
					builder.AddVariable(variable);
				}
				// False means some node failed; the nodes in this document log the reason with
				// Debug.LogErrorFormat before returning false.
				if (builder.BuildScript(this.Holder) == true)
				{
					EditorUtility.DisplayDialog("CharacterEditor", "スクリプトを出力しました。", "OK");
				}
				else
				{
					EditorUtility.DisplayDialog("CharacterEditor", "スクリプトの出力に失敗しました。\n詳細はエラーログを見てください。", "OK");
				}
			}
		}
	}
}
