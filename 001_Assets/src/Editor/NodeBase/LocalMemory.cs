/*
 * Edits the variables stored in script local memory: one common list shared through an XML file
 * and one list belonging to the data being edited. Open keeps the edited data, loads the common
 * list if its file exists and shows the window. OnGUI draws both lists with add, move, rename,
 * retype and delete controls. The save button writes a header of address and accessor macros next
 * to the XML file and then rewrites the XML. Common data stays in memory only until that save, and
 * this class never writes the per-item list.
 */
using DrateFen;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// ローカルメモリのデータ
    /// </summary>
    public class LocalMemoryData
    {
        public List<ScriptVariable> Variables { get; private set; }

        public LocalMemoryData()
        {
            // Created here, so a new instance always has an empty list rather than null.
            this.Variables = new List<ScriptVariable>();
        }
    }

    /// <summary>
    /// ローカルメモリエディター
    /// </summary>
    public class LocalMemoryEditor : EditorWindow
    {
        /// <summary>
        /// 共通データ
        /// </summary>
        private LocalMemoryData m_commonData = new LocalMemoryData();

        /// <summary>
        /// スクロール位置
        /// </summary>
        private Vector2 m_scrollPosition = new Vector2();

        /// <summary>
        /// ファイル名
        /// </summary>
        private string m_commonFilename = "";

        /// <summary>
        /// 編集中のデータ
        /// </summary>
        public LocalMemoryData EditData { get; private set; }

        /// <summary>
        /// 開く
        /// </summary>
        /// <param name="data"></param>
        public void Open(LocalMemoryData data, string commonFilename)
        {
            // The caller's object is kept by reference, so edits in the window change it directly.
            this.EditData = data;
            this.title = "LocalMemory";
            m_commonFilename = commonFilename;

            // When the file is missing, the common data already held is kept, which is an empty
            // list for a fresh window.
            if (File.Exists(m_commonFilename))
            {
                using (Stream stream = File.Open(m_commonFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(LocalMemoryData));
                    // The as cast yields null if the deserialized object is not a LocalMemoryData.
                    m_commonData = serializer.Deserialize(stream) as LocalMemoryData;
                }
            }
            this.Show();
            this.Focus();
        }

        /// <summary>
        /// 無効化
        /// </summary>
        private void OnDisable()
        {
            // With EditData cleared, OnGUI draws nothing until Open is called again.
            this.EditData = null;
        }

        /// <summary>
        /// GUI更新時の処理
        /// </summary>
        private void OnGUI()
        {
            if (this.EditData == null)
            {
                return;
            }

            if (GUILayout.Button("共通データを保存", GUILayout.Width(120)))
            {
                OutputCommonData();
            }
            m_scrollPosition = EditorGUILayout.BeginScrollView(m_scrollPosition);

            EditorGUILayout.LabelField("----共通データ----");
            DrawLocalMemoryView(m_commonData);
            GUILayout.Space(20);
            EditorGUILayout.LabelField("----固有データ----");

            DrawLocalMemoryView(this.EditData);

            EditorGUILayout.EndScrollView();
        }

        /// <summary>
        /// 共通データの出力
        /// </summary>
        private void OutputCommonData()
        {
            // The header goes to the same path with its extension replaced by h, so memory.xml
            // gives memory.h; FileMode.Create truncates any existing file.
            using (var stream = File.Open(Path.ChangeExtension(m_commonFilename, "h"), FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                using (var writer = new StreamWriter(stream))
                {
                    // 最初の文字の型の場所用
                    int address = 0;
                    string def;
                    foreach (var v in m_commonData.Variables)
                    {
                        // The name is upper-cased and prefixed, so hp becomes COMMON_HP; these
                        // fields change on the shared objects and are saved into the XML below.
                        v.LocalName = "COMMON_" + v.Name.ToUpper();
                        v.IsCommonData = true;

                        // アドレスをアライメントする
                        switch (v.Type)
                        {
                            // Each value starts on a multiple of its size: Short on 2, Int, Float
                            // and Vector3 on 4, Byte anywhere. For example Byte, Int, Short give
                            // offsets 0, 4 and 8, because the address 1 left after the Byte rounds
                            // up to 4.
                            case VariableType.Byte:
                                break;
                            case VariableType.Short:
                                address = (address + 1) & ~1;
                                break;
                            case VariableType.Int:
                                address = (address + 3) & ~3;
                                break;
                            case VariableType.Float:
                                address = (address + 3) & ~3;
                                break;
                            case VariableType.Vector3:
                                address = (address + 3) & ~3;
                                break;
                            default:
                                throw new NotImplementedException();
                        }
                        // The offset macro is written before the address is advanced past the
                        // value.
                        writer.WriteLine("#define {0} {1}", v.LocalName, address);
                        switch (v.Type)
                        {
                            // Besides the size, the type chooses the load mnemonic used in the
                            // get_ macro; Vector3 takes 12 bytes.
                            case VariableType.Byte:
                                def = "ldb";
                                address += 1;
                                break;
                            case VariableType.Short:
                                def = "lds";
                                address += 2;
                                break;
                            case VariableType.Int:
                                def = "ldi";
                                address += 4;
                                break;
                            case VariableType.Float:
                                def = "ldf";
                                address += 4;
                                break;
                            case VariableType.Vector3:
                                def = "ldv";
                                address += 12;
                                break;
                            default:
                                throw new NotImplementedException();
                        }
                        // For an Int named COMMON_HP these lines write #define get_COMMON_HP(r)
                        // ldi(r, l(COMMON_HP)) and #define set_COMMON_HP(r) lmemset(COMMON_HP, r).
                        writer.WriteLine("#define get_{0}(r) {1}(r, l({2}))", v.LocalName, def, v.LocalName);
                        writer.WriteLine("#define set_{0}(r) lmemset({0}, r)", v.LocalName, v.LocalName);
                        writer.WriteLine("");
                    }
                    // The total size is rounded up to a multiple of 4 before it is published, so 9
                    // bytes give 12; an empty list gives 0.
                    address = (address + 3) & ~3;
                    writer.WriteLine("#define COMMON_LOCAL_MEMORY_OFFSET {0}", address);
                }
            }
            // The XML is rewritten after the header, so it includes the LocalName and IsCommonData
            // values just set.
            using (var stream = File.Open(m_commonFilename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(LocalMemoryData));
                serializer.Serialize(stream, m_commonData);
            }
        }

        /// <summary>
        /// データのGUI表示
        /// </summary>
        /// <param name="data"></param>
        private void DrawLocalMemoryView(LocalMemoryData data)
        {
            if (GUILayout.Button("データ追加", GUILayout.Width(80)))
            {
                // New entries get LocalMemory scope with the default name and type, which the
                // row's fields then edit.
                var d = new ScriptVariable();
                d.Scope = VariableScope.LocalMemory;
                data.Variables.Add(d);
            }

            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.LabelField("", GUILayout.Width(24));
            EditorGUILayout.LabelField("", GUILayout.Width(24));
            EditorGUILayout.LabelField("名前");
            EditorGUILayout.LabelField("型", GUILayout.Width(80));
            EditorGUILayout.LabelField("", GUILayout.Width(80));
            EditorGUILayout.EndHorizontal();

            // Clicks are only recorded during the loop and applied after it, because changing a
            // List while foreach walks it throws InvalidOperationException. At most one removal
            // and one move happen per GUI pass.
            ScriptVariable removeData = null;
            ScriptVariable upDownData = null;
            bool upDown = false;
            foreach (var d in data.Variables)
            {
                EditorGUILayout.BeginHorizontal();
                if (GUILayout.Button("▲", GUILayout.Width(24)))
                {
                    upDownData = d;
                    upDown = true;
                    // Dropping keyboard focus stops a focused text field from carrying its edit
                    // text onto the row that moves into its place.
                    GUI.FocusControl("");
                }
                if (GUILayout.Button("▼", GUILayout.Width(24)))
                {
                    upDownData = d;
                    upDown = false;
                    GUI.FocusControl("");
                }

                d.Name = EditorGUILayout.TextField(d.Name);
                d.Type = (VariableType)EditorGUILayout.EnumPopup(d.Type, GUILayout.Width(80));
                if (GUILayout.Button("削除", GUILayout.Width(80)))
                {
                    removeData = d;
                    GUI.FocusControl("");
                }
                EditorGUILayout.EndHorizontal();
            }
            if (removeData != null)
            {
                data.Variables.Remove(removeData);
            }
            if (upDownData != null)
            {
                var index = data.Variables.IndexOf(upDownData);
                if (upDown)
                {
                    // Moving the first entry up or the last entry down does nothing.
                    if(index > 0)
                    {
                        // Removing and reinserting at the neighbour's index swaps the two entries;
                        // an item at index 2 moved up ends at index 1.
                        data.Variables.RemoveAt(index);
                        data.Variables.Insert(index - 1, upDownData);
                    }
                }
                else
                {
                    if (index < data.Variables.Count - 1)
                    {
                        data.Variables.RemoveAt(index);
                        data.Variables.Insert(index + 1, upDownData);
                    }
                }
            }
        }
    }
}
