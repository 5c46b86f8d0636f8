/*
 * An editor window that edits a list of animation states kept in an AnimationData component on a
 * prefab, and exports them as clip and animator assets. OnGUI draws three sections from top to
 * bottom. The first picks or creates the edit prefab and the FBX folder, the second is the state
 * table, and the third holds the add, save and export buttons. Shared state lives in m_editData,
 * m_editFileName, m_editPath and m_fbxBasePath. The add, save and export buttons do nothing until
 * New or Edit has created m_editData. Each path from a dialog is cut to start at "Assets" so
 * AssetDatabase calls get project-relative paths.
 */
using System;
using System.IO;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.AnimationEditor
{
    /// <summary>
    /// アニメエディター
    /// </summary>
    public class AnimaitonEditor : EditorWindow, IDisposable
    {
        /// <summary>
        /// 開く
        /// </summary>
        [MenuItem("DrateFen/AnimationConverter")]
        public static void Open()
        {
            // GetWindow reuses an open window of this type or creates one and focuses it.
            // wantsMouseMove makes the window receive mouse-move events.
            var window = GetWindow(typeof(AnimaitonEditor), false, "AnimationConverter", true);
            window.minSize = new Vector2(100.0f, 100.0f);
            window.wantsMouseMove = true;
        }

        /// <summary>
        /// Stays null until New or Edit succeeds; the action buttons test it before acting.
        /// </summary>
        private AnimationEditData m_editData = null;
        /// <summary>
        /// Starting folder for the file and export dialogs, moved to the folder of the file being
        /// edited.
        /// </summary>
        private string m_editPath = "Assets/";
        /// <summary>
        /// Project-relative path of the edit prefab; it stays empty until a file is chosen.
        /// </summary>
        private string m_editFileName = "";
        /// <summary>
        /// Project-relative folder holding the source FBX files, also used as the start of the
        /// folder dialog.
        /// </summary>
        private string m_fbxBasePath = "Assets/";
        private Vector2 m_scrollPosition = new Vector2(0.0f, 0.0f);

        public void Dispose()
        {
        }

        protected void Update()
        {
        }

        public void OnGUI()
        {
            // The call order sets the on-screen order: file selection, then the table, then the
            // action buttons.
            DrawEditFileView();
            DrawDataView();
            DrawSaveFileView();
        }

        /// <summary>
        /// セーブファイルビュー
        /// </summary>
        void DrawSaveFileView()
        {
            EditorGUILayout.BeginHorizontal();
            // The button is called before the null test, so it is always drawn and the layout
            // stays the same; the test only decides whether a click acts.
            if(GUILayout.Button("データを追加",GUILayout.Width(80)) && m_editData != null)
            {
                // A cancelled dialog returns an empty string, IndexOf then gives -1, and nothing
                // is added.
                var add_fbx = EditorUtility.OpenFilePanel("fbxファイル", m_editData.FbxBasePath, "fbx");
                // For example, "C:/proj/Assets/Anim/run.fbx" becomes "Assets/Anim/run.fbx". The
                // first "Assets" in the path is the one used.
                var assets_index = add_fbx.IndexOf("Assets");
                if(assets_index>=0)
                {
                    m_editData.AddState(add_fbx.Substring(assets_index));
                }
            }

            if(GUILayout.Button("データを保存",GUILayout.Width(80)) && m_editData != null)
            {
                // On the first save no prefab exists yet. An empty GameObject named after the file
                // is written as the prefab and its scene copy is destroyed, so Save has an asset
                // to load.
                if (!File.Exists(m_editFileName))
                {
                    var obj = new GameObject(Path.GetFileNameWithoutExtension(m_editFileName));
                    PrefabUtility.CreatePrefab(m_editFileName, obj);
                    DestroyImmediate(obj);
                }
                // Save fills the prefab's AnimationData and marks it dirty. SaveAssets then writes
                // it to disk, and Refresh reimports.
                m_editData.Save(m_editFileName);

                AssetDatabase.SaveAssets();
                AssetDatabase.Refresh();
            }
            EditorGUILayout.EndHorizontal();

            GUILayout.Space(10.0f);

            // Export writes clip and animator files into a folder the user picks; it does not need
            // the prefab to have been saved.
            if(GUILayout.Button("データを作成") && m_editData != null)
            {
                 SaveAnimationData();
            }
        }

        /// <summary>
        /// データビュー
        /// </summary>
        void DrawDataView()
        {
            GUILayout.Space(10.0f);
            // The header and all rows sit inside one scroll view, closed by EndScrollView at the
            // end of the method.
            m_scrollPosition = EditorGUILayout.BeginScrollView(m_scrollPosition);

            EditorGUILayout.BeginHorizontal();
            
            // The header widths match the field widths in each row, so the labels line up with
            // their columns.
            EditorGUILayout.LabelField("ID", GUILayout.Width(30));
            EditorGUILayout.LabelField("名前", GUILayout.Width(120));
            EditorGUILayout.LabelField("ファイル名", GUILayout.Width(160));
            EditorGUILayout.LabelField("開始フレーム", GUILayout.Width(70));
            EditorGUILayout.LabelField("終了フレーム", GUILayout.Width(70));
            EditorGUILayout.LabelField("再生速度", GUILayout.Width(50));
            EditorGUILayout.LabelField("ループ", GUILayout.Width(40));
            EditorGUILayout.EndHorizontal();

            if (m_editData != null)
            {
                // The removal waits until after the foreach, because removing from a List while
                // enumerating it throws InvalidOperationException.
                AnimationEditState remove_state = null;

                foreach (var state in m_editData.States)
                {
                    EditorGUILayout.BeginHorizontal();

                    state.ID = EditorGUILayout.IntField(state.ID, GUILayout.Width(30));
                    state.Name = EditorGUILayout.TextField(state.Name, GUILayout.Width(120));

                    var fbx_model = EditorGUILayout.ObjectField(state.FbxModel, typeof(GameObject), false, GUILayout.Width(160)) as GameObject;
                    // ChangeFbxModel runs only when the field really changes, because it resets
                    // AnimationName, Clip and EndFrame; calling it every frame would overwrite an
                    // edited EndFrame.
                    if(fbx_model != state.FbxModel)
                    {
                        state.ChangeFbxModel(fbx_model);
                    }

                    // Every field is written back to the state on each GUI pass, so edits take
                    // effect at once.
                    state.StartFrame = EditorGUILayout.IntField(state.StartFrame, GUILayout.Width(70));
                    state.EndFrame = EditorGUILayout.IntField(state.EndFrame, GUILayout.Width(70));
                    state.PlaySpeed = EditorGUILayout.FloatField(state.PlaySpeed, GUILayout.Width(50));
                    state.Loop = EditorGUILayout.Toggle(state.Loop, GUILayout.Width(40));

                    if (GUILayout.Button("削除",GUILayout.Width(80)))
                    {
                        remove_state = state;
                    }
                    EditorGUILayout.EndHorizontal();
                }

                if(remove_state!=null)
                {
                    // At most one row is removed per pass: the last one whose delete button
                    // reported a click.
                    m_editData.States.Remove(remove_state);
                }
            }
            EditorGUILayout.EndScrollView();
        }

        /// <summary>
        /// 編集ファイルビュー
        /// </summary>
        void DrawEditFileView()
        { 
             EditorGUILayout.LabelField("編集ファイル :");
            // New asks for the prefab path first, with AnimationEditFile as the default name, and
            // then for the FBX folder. The prefab file itself is only created on save.
            if(GUILayout.Button("新規作成",GUILayout.Width(80)))
            {
                var file_path = EditorUtility.SaveFilePanel("編集ファイル", m_editPath, "AnimationEditFile", "prefab");
                var assets_index = file_path.IndexOf("Assets");
                if (assets_index >= 0)
                {
                    m_editFileName = file_path.Substring(assets_index);
                    // For example, "Assets/Anim/Hero.prefab" gives "Assets/Anim".
                    m_editPath = Path.GetDirectoryName(m_editFileName);
                    // The folder is chosen before the data is built so that the new data starts
                    // with it. If that dialog is cancelled, the previous m_fbxBasePath is kept.
                    SetupFbxBasePath();
                    m_editData = new AnimationEditData(m_fbxBasePath);
                }
            }

           EditorGUILayout.BeginHorizontal();
            if(GUILayout.Button("編集",GUILayout.Width(80)))
            {
                var file_path = EditorUtility.OpenFilePanel("編集ファイル", m_editPath, "prefab");
                var assets_index = file_path.IndexOf("Assets");
                if (assets_index >= 0)
                {
                    m_editFileName = file_path.Substring(assets_index);
                    m_editPath = Path.GetDirectoryName(m_editFileName);
                    m_editData = new AnimationEditData(m_fbxBasePath);
                    // Load appends the stored states and replaces FbxBasePath if the prefab has an
                    // AnimationData. Otherwise the list stays empty and the window's current
                    // folder is kept.
                    m_editData.Load(m_editFileName);
                    // The window takes over the folder stored in the loaded prefab.
                    m_fbxBasePath = m_editData.FbxBasePath;
                }
            }
            // The return value is ignored, so this field only displays the path.
            GUILayout.TextField(m_editFileName, GUILayout.ExpandWidth(true));
            EditorGUILayout.EndHorizontal();

            EditorGUILayout.LabelField("アニメーションフォルダ :");
            EditorGUILayout.BeginHorizontal();
            // Re-picking the folder also updates the open data through SetupFbxBasePath.
            if(GUILayout.Button("開く",GUILayout.Width(80)))
            {
                SetupFbxBasePath();
            }
            GUILayout.TextField(m_fbxBasePath, GUILayout.ExpandWidth(true));
            EditorGUILayout.EndHorizontal();
        }

        /// <summary>
        /// FbxBasePath情報の更新
        /// </summary>
        void SetupFbxBasePath()
        {
            // Splits the current folder so the dialog opens at its parent with the folder name
            // pre-filled; for example, "Assets/Fbx" gives "Assets" and "Fbx".
            var dir_path = Path.GetDirectoryName(m_fbxBasePath);
            var tail_path = Path.GetFileName(m_fbxBasePath);
            var path = EditorUtility.OpenFolderPanel("アニメーションフォルダ", dir_path,tail_path);
            // A cancelled dialog gives an empty string and -1, and the folder stays unchanged.
            var assets_index = path.IndexOf("Assets");
            if (assets_index >= 0)
            {
                m_fbxBasePath = path.Substring(assets_index);
                if (m_editData != null)
                {
                    m_editData.FbxBasePath = m_fbxBasePath;
                }
            }
        }

        /// <summary>
        /// アニメーションデータ保存
        /// </summary>
        void SaveAnimationData()
        {
            // Cancelling the folder dialog returns an empty string, which fails the "Assets" test
            // and ends the export.
            var out_path = EditorUtility.OpenFolderPanel("アニメーションデータ書き出し", m_editPath,"");
            var assets_index = out_path.IndexOf("Assets");
            if (assets_index < 0)
            {
                return;
            }

            out_path = out_path.Substring(assets_index);

            // Clips go into a Clip subfolder of the chosen folder, which is created if missing.
            if (!Directory.Exists(out_path+"/Clip"))
            {
                Directory.CreateDirectory(out_path+"/Clip");
            }

            // Builds one clip-import record per state, in the list's current order.
            var importDatas = new System.Collections.Generic.List<FileFbxUnitAnim.sData>();
            foreach (var state in m_editData.States)
            {
                var importData = new FileFbxUnitAnim.sData();
                importData.Run = (int)FileFbxUnitAnim.RunFlg.On;
                importData.FrameStart = state.StartFrame;
                importData.FrameEnd = state.EndFrame;
                // Looping states store elem_Loop.On as an int; other states store 0.
                importData.Loop = state.Loop?(int)FileFbxUnitAnim.elem_Loop.On:0;
                // The source is the base folder plus the state's AnimationName, which has no
                // extension. For example, "Assets/Fbx" and "run" give "Assets/Fbx/run".
                importData.ImportFile = m_fbxBasePath+"/" + state.AnimationName;

                // Each clip is named after the state's Name, so two states with the same Name
                // share one output path.
                importData.MakeFile = out_path + "/Clip/"+state.Name;
                importDatas.Add(importData);
            }

            // The clip import runs only when there is at least one state.
            if (importDatas.Count > 0)
            {
                ImportFbxUnitAnim.ImportFbxAnim(ImportFbxUnit.InfoSetMode.Data,importDatas);
            }

            if (!Directory.Exists(out_path+"/Animator"))
            {
                Directory.CreateDirectory(out_path+"/Animator");
            }

            // A single animator record is built for the whole list.
            var animlistDatas = new System.Collections.Generic.List<FileFbxUnitAnimlist.sData>();
            {
                var animlistData = new FileFbxUnitAnimlist.sData();
                animlistData.Run = (int)FileFbxUnitAnim.RunFlg.On;
                // For example, m_editFileName "Assets/Anim/Hero.prefab" gives
                // "<out>/Animator/Hero".
                animlistData.MakeAnimatorFile = out_path + "/Animator/"+Path.GetFileNameWithoutExtension(m_editFileName);

                {
                    for (int i = 0; i < m_editData.States.Count; i++)
                    {
                        var state = m_editData.States[i];

                        var animationInfo = new FileFbxUnitAnimlist.sData.sAnimationInfo();
                        
                        // The first state gets Setting 1 and the rest 0. The AnimationInfo list is
                        // created only at index 0, so with no states it is never assigned before
                        // the import call.
                        if (i == 0)
                        {
                            animationInfo.Setting = 1;
                            animlistData.AnimationInfo=new System.Collections.Generic.List<FileFbxUnitAnimlist.sData.sAnimationInfo>();
                        } else {
                            animationInfo.Setting = 0;
                        }
                        // This is the same path string used as MakeFile above, so each animator
                        // state points at the clip made for it.
                        animationInfo.File = out_path + "/Clip/" + state.Name;
                        animationInfo.State = state.Name;
                        animlistData.AnimationInfo.Add(animationInfo);
                    }
                    animlistDatas.Add(animlistData);
                    ImportFbxUnitAnimlist.ImportFbxAnimlist(ImportFbxUnit.InfoSetMode.Data, animlistDatas);
 
                }
            }

        }
    }
}
