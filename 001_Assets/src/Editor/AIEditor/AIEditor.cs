/*
 * Provides an editor window that edits an AI definition made of one start state plus a list of
 * actions, each with a trigger distance, a percentage rate and its own node state. It saves and
 * loads that data as XML and compiles it into a script file. OnGUI drives every user action;
 * loading calls OnDeserialize on the data, and saving calls OnSerialize before writing. Script
 * output first registers the shared variables. It then emits a fixed initialize block, a default
 * wait loop and an idle block that measures the target distance and rolls a random value to pick
 * an action, and finally builds each action state.
 */
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using DrateFen.Tools.Editor.NodeBase;

namespace DrateFen.Tools.Editor.AIEditor
{
    class AIEditor : EditorWindow
    {
        /// <summary>
        /// Passed both to the local memory editor and to the ScriptBuilder, so the memory editor
        /// and script output read the same file.
        /// </summary>
        static readonly string CommonFilename = "Master/CommonAILocalMemoryMap.xml";

        /// <summary>
        /// Replaced wholesale by new, load and Initialize; an open local memory editor was opened
        /// on the old data's LocalMemory, which is why those paths close it.
        /// </summary>
        AIEditorData m_editData = null;
        /// <summary>
        /// Empty means the data has never been saved or loaded, so overwrite-save falls back to
        /// asking for a path.
        /// </summary>
        string m_editFile = "";
        /// <summary>
        /// Forwarded to the ScriptBuilder when a script is produced.
        /// </summary>
        bool m_debugMode = false;
        UnityEngine.Vector2 m_scrollPosition = new UnityEngine.Vector2();
        LocalMemoryEditor m_localMemoryEditor = null;

        [MenuItem("DrateFen/AIEditor")]
        public static void Open()
        {
            EditorWindow.GetWindow<AIEditor>(false, "AIEditor", true);
        }

        #region サブエディタ

        void OnSerialize()
        {
            m_editData.OnSerialize();
        }

        void OnDeserialize()
        {
            m_editData.OnDeserialize();
        }

        #endregion

        /// <summary>
        /// Resets to a fresh, unsaved document whose start state is initialized, and closes the
        /// local memory sub-window because it pointed at the discarded data.
        /// </summary>
        void Initialize()
        {
            m_editFile = "";

            m_editData = new AIEditorData();
            m_editData.Initialize.OnInitialize();

            if (m_localMemoryEditor != null)
            {
                m_localMemoryEditor.Close();
                m_localMemoryEditor = null;
            }
        }

        public void OnEnable()
        {
            Initialize();
        }

        /// <summary>
        /// Offers a save on close; with no current file the save panel is shown, and cancelling
        /// that panel saves nothing.
        /// </summary>
        public void OnDisable()
        {
            if (EditorUtility.DisplayDialog("AIEditor", "終了します。\n保存しますか？", "YES", "NO"))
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

        public void OnGUI()
        {
            EditorGUILayout.BeginHorizontal();
            {
                if (GUILayout.Button("新規作成", GUILayout.Width(80.0f)))
                {
                    Initialize();
                }

                if (GUILayout.Button("開く", GUILayout.Width(80.0f)))
                {
                    string filePath = EditorUtility.OpenFilePanel("編集ファイルを開く", "Master", "xml");
                    // An empty path means the panel was cancelled, leaving the current data
                    // untouched.
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var serializer = new XmlSerializer(typeof(AIEditorData));
                            m_editData = serializer.Deserialize(stream) as AIEditorData;
                        }
                        m_editFile = filePath;
                        // Runs after the new data is assigned, so the loaded nodes relink their
                        // pins and get their menus set, as AIEditorData.OnDeserialize does.
                        OnDeserialize();
                        if (m_localMemoryEditor != null)
                        {
                            m_localMemoryEditor.Close();
                            m_localMemoryEditor = null;
                        }
                    }
                }

                if (GUILayout.Button("上書き保存", GUILayout.Width(80.0f)))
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

                if (GUILayout.Button("保存", GUILayout.Width(80.0f)))
                {
                    SaveEditFile();
                }

                if (GUILayout.Button("ローカルメモリ", GUILayout.Width(100.0f)))
                {
                    if (m_localMemoryEditor == null)
                    {
                        m_localMemoryEditor = UnityEngine.ScriptableObject.CreateInstance<LocalMemoryEditor>();
                    }
                    // One sub-window instance is reused, and each click opens it on the current
                    // data's local memory.
                    m_localMemoryEditor.Open(m_editData.LocalMemory, CommonFilename);
                }

                if (GUILayout.Button("スクリプトを出力", GUILayout.Width(100.0f)))
                {
                    OutputScript();
                }

                m_debugMode = EditorGUILayout.Toggle(m_debugMode, GUILayout.Width(12.0f));
                EditorGUILayout.LabelField("DebugMode");
            }
            EditorGUILayout.EndHorizontal();

            // メニュー
            {
                GUILayout.Space(10.0f);
                if (GUILayout.Button("アクション追加", GUILayout.Width(100.0f)))
                {
                    // Picks the first unused ActionN name, counting up from the current count. For
                    // example, with Action0, Action1 and Action3 present, Action3 is taken, so
                    // Action4 is added.
                    int loop = m_editData.Actions.Count;
                    while (true)
                    {
                        string name = $"Action{loop}";
                        if (m_editData.Actions.Find((AIEditorData.Action action) => { return action.State.Name == name; }) == null)
                        {
                            m_editData.Actions.Add(new AIEditorData.Action(name));
                            break;
                        }
                        ++loop;
                    }
                }
            }

            m_scrollPosition = EditorGUILayout.BeginScrollView(m_scrollPosition);
            // ヘッダー
            EditorGUILayout.BeginHorizontal();
            {
                EditorGUILayout.LabelField("アクション名");
                EditorGUILayout.LabelField("距離(m)", GUILayout.Width(80.0f));
                EditorGUILayout.LabelField("確率(%)", GUILayout.Width(80.0f));

                EditorGUILayout.LabelField("", GUILayout.Width(80.0f));
                EditorGUILayout.LabelField("", GUILayout.Width(80.0f));
            }
            EditorGUILayout.EndHorizontal();

            // Initialize
            EditorGUILayout.BeginHorizontal();
            {
                EditorGUILayout.LabelField("Initialize");
                EditorGUILayout.LabelField("", GUILayout.Width(80.0f));
                EditorGUILayout.LabelField("", GUILayout.Width(80.0f));

                if (GUILayout.Button("編集", GUILayout.Width(80.0f)))
                {
                    m_editData.Initialize.OpenNodeEditor();
                }

                EditorGUILayout.LabelField("", GUILayout.Width(80.0f));
            }
            EditorGUILayout.EndHorizontal();

            // Deletion is deferred until the loop ends, because removing from Actions inside the
            // foreach would make the enumerator throw.
            AIEditorData.Action removeAction = null;
            foreach( AIEditorData.Action action in m_editData.Actions)
            {
                EditorGUILayout.BeginHorizontal();
                {
                    action.State.Name = EditorGUILayout.TextField( action.State.Name );
                    action.Distance = EditorGUILayout.FloatField(action.Distance , GUILayout.Width(80.0f));
                    action.Rate = EditorGUILayout.IntField(action.Rate, GUILayout.Width(80.0f));

                    if (GUILayout.Button("編集", GUILayout.Width(80.0f)))
                    {
                        action.State.OpenNodeEditor();
                    }
                    if (GUILayout.Button("削除", GUILayout.Width(80.0f)))
                    {
                        removeAction = action;
                    }
                }
                EditorGUILayout.EndHorizontal();
                // Copied every frame so the state's title follows edits to the name field.
                action.State.Title = action.State.Name;
            }

            if (removeAction != null)
            {
                // The action's node editor is closed before the action is dropped from the list.
                removeAction.State.CloseNodeEditor();
                m_editData.Actions.Remove(removeAction);
            }
            EditorGUILayout.EndScrollView();
        }

        /// <summary>
        /// 編集中のデータファイルを保存する。
        /// </summary>
        void SaveEditFile()
        {
            // Save-as: a cancelled panel returns an empty path, so nothing is written or
            // remembered.
            string filePath = EditorUtility.SaveFilePanel("保存先を開く", "", "AIEditor", "xml");
            if (!string.IsNullOrEmpty(filePath))
            {
                m_editFile = filePath;
                SaveEditFile(m_editFile);
            }
        }

        /// <summary>
        /// 編集中のデータファイルを保存する。
        /// </summary>
        void SaveEditFile(string filename)
        {
            // Lets every state prepare before XmlSerializer writes the data; FileMode.Create
            // overwrites an existing file.
            OnSerialize();
            using (Stream stream = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                var serializer = new XmlSerializer(typeof(AIEditorData));
                serializer.Serialize(stream, m_editData);
            }
        }

        /// <summary>
        /// スクリプトを出力する
        /// </summary>
        void OutputScript()
        {
            // With no current file, the panel opens with an empty directory and an empty file
            // name, since GetFileNameWithoutExtension of an empty string is empty.
            string directory = string.IsNullOrEmpty(m_editFile) ? "" : Path.GetDirectoryName(m_editFile);
            string filePath = EditorUtility.SaveFilePanel("保存先を開く", directory, Path.GetFileNameWithoutExtension(m_editFile), "mos");
            if (!string.IsNullOrEmpty(filePath))
            {
                if( OutputScript( filePath ) )
                {
                    EditorUtility.DisplayDialog("AIEditor", "スクリプトを出力しました。", "OK");
                }
                else
                {
                    EditorUtility.DisplayDialog("AIEditor", "スクリプトの出力に失敗しました。\n詳細はエラーログを見てください。", "OK");
                }
            }
        }

        /// <summary>
        /// Returns false as soon as a state check or build fails; in that case builder.OutputScript
        /// is never called.
        /// </summary>
        bool OutputScript( string filename )
        {
            ScriptBuilder builder = new ScriptBuilder(filename, CommonFilename, m_debugMode);

            //! Initializeのノード名決定
            m_editData.Initialize.Name = "__Initialize__" + builder.ScriptName;

            // ローカルメモリの読み込み
            foreach (ScriptVariable variable in m_editData.LocalMemory.Variables)
            {
                // Local memory variables are registered before the temporaries and system
                // variables below.
                builder.AddVariable( variable );
            }

            // ビルド前にスクリプトの段階で確定できない値を変数に格納する。
            {
                // アクション選択で利用するテンポラリ
                {

                    // These register and system-memory variables must exist before OutputIdle
                    // runs, because it looks each one up by name and scope.
                    ScriptVariable variable = new ScriptVariable();
                    variable.Name = "__Distance";
                    variable.Scope = VariableScope.Register;
                    variable.Type = VariableType.Float;
                    builder.AddVariable(variable);

                    variable = new ScriptVariable();
                    variable.Name = "__RandomValue";
                    variable.Scope = VariableScope.Register;
                    variable.Type = VariableType.Int;
                    builder.AddVariable(variable);
                }

                // システム変数
                {
                    ScriptVariable variable = new ScriptVariable();
                    variable.Name = SystemVariableType.TargetUnitId.ToString();
                    variable.Scope = VariableScope.SystemMemory;
                    variable.Type = VariableType.Int;
                    builder.AddVariable(variable);

                    variable = new ScriptVariable();
                    variable.Name = SystemVariableType.UnitId.ToString();
                    variable.Scope = VariableScope.SystemMemory;
                    variable.Type = VariableType.Int;
                    builder.AddVariable(variable);
                }

                {
                    ScriptVariable variable = new ScriptVariable();
                    variable.Name = "__TargetPosition";
                    variable.Scope = VariableScope.Register;
                    variable.Type = VariableType.Vector3;
                    builder.AddVariable(variable);
                }

                // 入力チェックと入力変数のセットアップ
                {
                    // One list is shared across the start state and every action state, so each
                    // CheckState call sees all states checked before it.
                    List<string> checkedStates = new List<string>();
                    if (!builder.CheckState(m_editData.Initialize, checkedStates))
                    {
                        return false;
                    }
                    builder.SetupVariables(m_editData.Initialize);

                    foreach (AIEditorData.Action action in m_editData.Actions)
                    {
                        if (!builder.CheckState(action.State, checkedStates))
                        {
                            return false;
                        }
                        builder.SetupVariables(action.State);
                    }
                }
            }

            // Initialize
            {
                //! initialize
                ScriptBlock block = new ScriptBlock("initialize");
                builder.ScriptBlocks.Add(block);

                // The entry block jumps to the start state's label and exits; marking it
                // terminated keeps the final pass from appending a jump to __Default.
                block.AddLine($"bra({m_editData.Initialize.Name})");
                block.AddLine("exit()");
                block.IsTerminated = true;

                if (!builder.BuildScript(m_editData.Initialize))
                {
                    return false;
                }
            }

            // Idle
            {
                //! Default
                ScriptBlock block = new ScriptBlock("__Default");
                builder.ScriptBlocks.Add(block);

                // __Default waits and then branches to __Idle, forming the idle cycle that
                // unterminated blocks are sent back to.
                block.AddLine("wait(100.0f)");
                block.AddLine("bra(__Idle)");
                block.IsTerminated = true;
                // Adds __Idle and any per-distance blocks before the action states are built.
                OutputIdle(builder);

                foreach (AIEditorData.Action action in m_editData.Actions)
                {
                    if (!builder.BuildScript(action.State))
                    {
                        return false;
                    }
                }

                // Any block left open by the builds gets a jump back to __Default, so control
                // returns to the idle cycle.
                foreach (ScriptBlock scriptBlock in builder.ScriptBlocks)
                {
                    if (scriptBlock.IsTerminated == false)
                    {
                        scriptBlock.AddLine("bra(__Default)");
                        scriptBlock.IsTerminated = true;
                    }
                }
            }

            builder.OutputScript();

            return true;
        }

        /// <summary>
        /// Emits the __Idle block. It searches for a target and goes to __Default if the target id
        /// is 0. Otherwise it stores the distance between the target and this unit plus a random
        /// value, then tests the action distance thresholds and falls back to __Default.
        /// </summary>
        void OutputIdle(ScriptBuilder builder)
        {
            ScriptBlock block = new ScriptBlock("__Idle");
            builder.ScriptBlocks.Add(block);

            // ターゲットの位置取得

            ScriptVariable targetId = builder.FindVariable(SystemVariableType.TargetUnitId.ToString(), VariableScope.SystemMemory);
            block.AddLine($"ai_Search(_f(0.0f))");
            block.AddLine($"ldi({targetId}, sys(ai_sys_{SystemVariableType.TargetUnitId}))");
            block.AddLine($"cmpbeq({targetId}, _i(0), __Default)");
            ScriptVariable targetPosition = builder.FindVariable("__TargetPosition", VariableScope.Register);
            block.AddLine($"cmn_get_unit_pos({targetId})");
            // Copies the target position out of the return register before the next call reuses
            // that register for this unit's position.
            block.AddLine($"ldv({targetPosition}, r({builder.ReturnRegister}))");

            // 自身の今いる位置取得
            ScriptVariable owner = builder.FindVariable(SystemVariableType.UnitId.ToString(), VariableScope.SystemMemory);
            block.AddLine($"ldi({owner}, sys(ai_sys_{SystemVariableType.UnitId}))");
            block.AddLine($"cmn_get_unit_pos({owner})");

            // dist receives the saved target position and this unit's position, which is still in
            // the return register.
            block.AddLine($"dist({targetPosition}, r({builder.ReturnRegister}))");
            ScriptVariable distance = builder.FindVariable("__Distance", VariableScope.Register);
            block.AddLine($"ldf({distance}, r({builder.ReturnRegister}))");

            ScriptVariable randValue = builder.FindVariable("__RandomValue", VariableScope.Register);
            block.AddLine($"cmn_get_rand(0, 100)");
            block.AddLine($"ldi({randValue}, r({builder.ReturnRegister}))");

            // Groups actions by exact Distance value, so actions with equal distances share one
            // threshold.
            Dictionary<float, List<AIEditorData.Action>> actions = new Dictionary<float, List<AIEditorData.Action>>();
            foreach (AIEditorData.Action action in m_editData.Actions)
            {
                if (!actions.ContainsKey(action.Distance))
                {
                    actions[action.Distance] = new List<AIEditorData.Action>();
                }
                actions[action.Distance].Add(action);
            }

            // かかる確率で判定
            List<float> distances = new List<float>(actions.Keys);
            // Sorting emits the compare-and-branch pairs from the nearest distance to the
            // farthest.
            distances.Sort();
            foreach (float dist in distances)
            {
                block.AddLine(System.FormattableString.Invariant($"cmpf({distance}, _f({dist:f}f))"));
                // A lone action with rate 100 needs no roll, so its state name is the direct
                // branch target.
                if (actions[dist].Count == 1 && actions[dist][0].Rate == 100)
                {
                    // 100%しかない場合は、そのままジャンプできる
                    block.AddLine($"blt({actions[dist][0].State.Name})");
                }
                else
                {
                    // 同じ距離に複数の行動がある
                    block.AddLine($"blt(__Distance{(int)(dist*1000.0f)})");

                    // 1~100の値を下から割り当て、実数判定により対象となる行動を求める。
                    actions[dist].Sort((AIEditorData.Action rhs, AIEditorData.Action lhs) => { return rhs.Rate - lhs.Rate; });

                    // The label scales the distance by 1000 and truncates, so a distance of 2.5
                    // becomes __Distance2500.
                    ScriptBlock distBlock = new ScriptBlock($"__Distance{(int)(dist * 1000.0f)}");
                    builder.ScriptBlocks.Add(distBlock);
                    // Rates accumulate in ascending Rate order into upper bounds. For example,
                    // rates 70 and 30 sort to 30, 70 and emit bounds 30 and 100, so a roll under
                    // 30 picks the first action and a roll under 100 picks the second.
                    int value = 0;
                    foreach (AIEditorData.Action action in actions[dist])
                    {
                        value += action.Rate;
                        distBlock.AddLine($"cmpblt({randValue}, _i({value}), {action.State.Name})");
                    }
                    // Reached when the roll is not below any bound, for instance when the rates
                    // sum to no more than the roll.
                    distBlock.AddLine("bra(__Default)");
                    distBlock.IsTerminated = true;
                }
            }
            // Reached when no threshold branch was taken.
            block.AddLine("bra(__Default)");
            block.IsTerminated = true;
        }
    }
}
