/*
 * Compiles an editor node graph into a text script plus a companion _param.h header. The
 * constructor loads shared variables from an XML file and numbers them from register 3 upward.
 * BuildScript(NodeHolder) first checks that state names are unique, then runs SetupVariables to
 * give every variable node an entry and register and to derive local-memory names. It then fills
 * the initialize block from interrupt nodes and from the chain behind the start node, and recurses
 * into state windows. Nodes call FindVariable and AddScriptReference back while they generate
 * lines, so setup must come first, and OutputScript runs only after every step has succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// スクリプトビルダー
    /// </summary>
    public class ScriptBuilder
    {
        // プロパティ //

        /// <summary>
        /// スクリプトブロック
        /// </summary>
        public List<ScriptBlock> ScriptBlocks { get; private set; }
        /// <summary>
        /// デバッグモード
        /// </summary>
        public bool DebugMode { get; set; }
        /// <summary>
        /// 戻り値レジスタ
        /// </summary>
        public int ReturnRegister { get { return 63; } }
        /// <summary>
        /// スクリプト名
        /// </summary>
        public string ScriptName { get; set; }
        /// <summary>
        /// 変数
        /// </summary>
        private List<ScriptVariable> ScriptVariables { get; set; }
        /// <summary>
        /// 参照スクリプト名
        /// </summary>
        private List<string> ScriptReferences { get; set; }
        /// <summary>
        /// 使用レジスタ数
        /// </summary>
        private int RegisterSize { get; set; }
        /// <summary>
        /// 共通スクリプトのファイル名
        /// </summary>
        private string CommonFilename { get; set; }
        /// <summary>
        /// ファイル名
        /// </summary>
        private string Filename { get; set; }

        // コンストラクタ //

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScriptBuilder(string filename, string commonFilename, bool debugMode)
        {
            ScriptBlocks = new List<ScriptBlock>();
            ScriptVariables = new List<ScriptVariable>();
            ScriptReferences = new List<string>();

            // Numbering starts at 3, so AddVariable and SetupVariables never hand registers 0 to 2
            // to variables.
            RegisterSize = 3;

            DebugMode = debugMode;
            CommonFilename = commonFilename;
            Filename = filename;
            // This name is also the prefix for local-memory names and the base name of the
            // _param.h file.
            ScriptName = Path.GetFileNameWithoutExtension(Filename);

            // 共通データを読み込む
            if (File.Exists(commonFilename))
            {
                // The file is opened read-only with shared reading, and a missing common file just
                // means there are no shared variables.
                using (Stream fileStream = File.Open(commonFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var Serializer = new XmlSerializer(typeof(LocalMemoryData));
                    // Each deserialized entry is a ScriptVariable, so three entries get registers
                    // 3, 4 and 5, leaving RegisterSize at 6.
                    var data = Serializer.Deserialize(fileStream) as LocalMemoryData;
                    foreach (var item in data.Variables)
                    {
                        AddVariable(item);
                    }
                }
            }
       }

        /// <summary>
        /// 変数追加
        /// </summary>
        public void AddVariable(ScriptVariable var)
        {
            // Takes the next free register and advances the counter, with no check for an existing
            // entry of the same name.
            var.RegisterNumber = RegisterSize;
            ScriptVariables.Add(var);
            RegisterSize++;
        }

        /// <summary>
        /// 変数項目セットアップ
        /// </summary>
        public void SetupVariables(NodeHolder holder)
        {
            // Graph variables are numbered on from where the shared ones loaded by the constructor
            // stopped.
            RegisterSize = SetupVariables(holder, RegisterSize);

            //　ローカルメモリー設定
            foreach (var item in ScriptVariables)
            {
                // Only non-shared entries, of any scope, get a derived name: ScriptName enemy01
                // and Name hp give ENEMY01_HP.
                if (item.IsCommonData == false)
                {
                    item.LocalName = ScriptName + "_" + item.Name;
                    item.LocalName = item.LocalName.ToUpper();
                }
            }

            // One more increment, so a later AddVariable skips one number.
            RegisterSize++;
        }

        /// <summary>
        /// Walks the variable nodes of one holder and then each nested NodeHolder, threading the
        /// next free register number through the recursion and returning it.
        /// </summary>
        private int SetupVariables(NodeHolder holder, int number)
        {
            var nodes = holder.FindNode<VariableNodeBase>();
            foreach (var node in nodes)
            {
                // Nodes that share a name and scope resolve to one entry, so only the first such
                // node creates it and sets its Node and Type.
                ScriptVariable ret = FindVariable(node);
                if (ret == null)
                {
                    // IDが見つからない場合新規に作成
                    ret = new ScriptVariable();
                    ScriptVariables.Add(ret);

                    // ノードを設定
                    ret.Node = node;

                    ret.Name = node.Name;
                    ret.Scope = node.VariableScope;
                    ret.Type = node.VariableType;
                    // Constant nodes get an entry but no register, and OutputScript writes no
                    // #define for them.
                    if (!(node is ConstantNodeBase))
                    {
                        ret.RegisterNumber = number;
                        number++;
                    }
                }
            }

            var nodeHolders = holder.FindNode<NodeHolder>();
            foreach (var holderNode in nodeHolders)
            {
                number = SetupVariables(holderNode, number);
            }
            return number;
        }

        /// <summary>
        /// 変数検索
        /// </summary>
        public ScriptVariable FindVariable(string name,VariableScope scope)
        {
            // The first match wins, and the result is null when no entry has this name and scope.
            return ScriptVariables.Find(it => it.Name == name && it.Scope == scope);
        }

        /// <summary>
        /// 変数検索
        /// </summary>
        public ScriptVariable FindVariable(VariableNodeBase node)
        {
            // Constants are matched by node reference, so equal names do not merge them, while
            // other nodes are matched by name and scope.
            if (node is ConstantNodeBase)
            {
                return ScriptVariables.Find(it => it.Node == node);
            }
            else
            {
                return FindVariable(node.Name, node.VariableScope);
            }
        }

        /// <summary>
        /// ステートチェック
        /// 名前に重複が無いかを調べる
        /// </summary>
        public bool CheckState(NodeHolder state, List<string> names)
        {
            // The names list is shared across the recursion, so a duplicate anywhere in the state
            // tree, including the root's own name, fails at the first clash.
            if (names.Contains(state.Name))
            {
                Debug.LogErrorFormat("ステートラベルに重複があります。: {0}", state.Path);
                return false;
            }
            names.Add(state.Name);

            var states = state.FindNode<StateWindow>();
            foreach (var child in states)
            {
                if (CheckState(child, names) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// スクリプトビルド
        /// </summary>
        public bool BuildScript(NodeHolder Holder)
        {
            List<string> names = new List<string>();
            // Validation runs before anything is set up or written, so a failed check leaves no
            // partial output.
            if (CheckState(Holder, names) == false)
            {
                return false;
            }

            // This must come before every node's BuildScript, because nodes resolve their operands
            // through FindVariable.
            SetupVariables(Holder);

            // メインブロック
            ScriptBlock block = new ScriptBlock("initialize");
            // The initialize block is added first, so it is written first in the script.
            ScriptBlocks.Add(block);

            // 割り込み
            var interrupts = Holder.FindNode<InterruptNode>();
            foreach (var interrupt in interrupts)
            {
                switch(interrupt.InterruptType)
                {
                    // Each interrupt registers its label in initialize, so a Run interrupt named
                    // onRun emits setrv(onRun), and then it builds itself with a null block.
                    case InterruptType.Run: block.AddLine(string.Format("setrv({0})", interrupt.Name)); break;
                    case InterruptType.Message: block.AddLine(string.Format("setmiv({0})", interrupt.Name)); break;
                    case InterruptType.End: block.AddLine(string.Format("seteiv({0})", interrupt.Name)); break;
                }
                if (interrupt.BuildScript(this, null) == false)
                {
                    return false;
                }
            }

            // 開始ノードを検索
            var nodes = Holder.FindNode<StartNode>();
            // Exactly one start node is required, and zero or several both abort the build.
            if (nodes.Count > 1)
            {
                Debug.LogErrorFormat("開始ノードが複数あります。: {0}", Holder.Path);
                return false;
            }
            else if (nodes.Count == 0)
            {
                Debug.LogErrorFormat("開始ノードが見つかりません。: {0}", Holder.Path);
                return false;
            }
            // 開始ノードからスクリプト解析
            var childs = Holder.FindConnectedNodes<Node>(nodes[0].OutputPins[0]);
            foreach (var child in childs)
            {
                if (child.BuildScript(this, block) == false)
                {
                    return false;
                }
            }

            // ステートのセットアップ
            block.AddLine(string.Format("exit()"));
            block.IsTerminated = true;
            var states = Holder.FindNode<StateWindow>();
            foreach (var state in states)
            {
                if (BuildScript(state) == false)
                {
                    return false;
                }
            }

            // Both files are written only after every step returned true, so any failure returns
            // earlier and leaves existing files untouched.
            OutputScript();
            return true;
        }

        /// <summary>
        /// スクリプトビルド
        /// </summary>
        public bool BuildScript(StateWindow state)
        {
            // The state builds itself with a null block, then each nested StateWindow is built
            // depth-first, and the first failure stops the walk.
            if (state.BuildScript(this, null) == false)
            {
                return false;
            }

            // ステートダグるなら再帰
            var states = state.FindNode<StateWindow>();
            foreach (var child in states)
            {
                if (BuildScript(child) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// スクリプト出力
        /// </summary>
        public void OutputScript()
        {
            string dir = Path.GetDirectoryName(Filename);
            // For Filename dir/abc.ext the header is dir/abc_param.h.
            string paramFilename = Path.GetFileNameWithoutExtension(Filename) + "_param.h";

            // ローカルメモリ定義
            using (Stream stream = File.Open(dir + "/" + paramFilename, FileMode.Create, FileAccess.Write, FileShare.Read))
            using (var writer = new StreamWriter(stream))
            {
                // Byte offset of the next local-memory variable, relative to
                // COMMON_LOCAL_MEMORY_OFFSET.
                int localMemory = 0;
                writer.WriteLine("#include \"{0}.h\"", Path.GetFileNameWithoutExtension(CommonFilename));
                writer.WriteLine("");
                foreach (var item in ScriptVariables)
                {
                    // Only non-shared local-memory variables get offsets and macros here.
                    if(item.Scope == VariableScope.LocalMemory && item.IsCommonData == false)
                    {
                        // Aligns the offset, with Short rounded to 2 and Int, Float and Vector3
                        // rounded to 4. Byte, Short and Int in that order land at 0, 2 and 4, and
                        // the next offset is 8.
                        switch (item.Type)
                        {
                            case VariableType.Byte: break;
                            case VariableType.Short: localMemory = (localMemory + 1) & ~1; break;
                            case VariableType.Int:
                            case VariableType.Float: localMemory = (localMemory + 3) & ~3; break;
                            case VariableType.Vector3: localMemory = (localMemory + 3) & ~3; break;
                            default: throw new NotImplementedException();
                        }
                        // Defines the name as an offset, for example #define ENEMY01_HP (
                        // COMMON_LOCAL_MEMORY_OFFSET + 4 ).
                        writer.WriteLine("#define {0} ( COMMON_LOCAL_MEMORY_OFFSET + {1} )", item.LocalName, localMemory);
                        string mcode;
                        // Sizes are 1, 2, 4, 4 and 12 bytes, and the opcodes match the load table
                        // used by the node classes.
                        switch (item.Type)
                        {
                            case VariableType.Byte:  mcode = "ldb"; localMemory += 1; break;
                            case VariableType.Short: mcode = "lds"; localMemory += 2; break;
                            case VariableType.Int:   mcode = "ldi"; localMemory += 4; break;
                            case VariableType.Float: mcode = "ldf"; localMemory += 4; break;
                            case VariableType.Vector3: mcode = "ldv"; localMemory += 12; break;
                            default: throw new NotImplementedException();
                        }
                        writer.WriteLine("#define get_{0}(r) {1}(r, l({2}))", item.LocalName, mcode, item.LocalName);
                        // Both format arguments are the same name, so this yields #define
                        // set_ENEMY01_HP(r) lmemset(ENEMY01_HP, r).
                        writer.WriteLine("#define set_{0}(r) lmemset({0}, r)", item.LocalName, item.LocalName);
                        writer.WriteLine("");
                    }
                }
            }

            using(Stream stream = File.Open(Filename, FileMode.Create, FileAccess.Write, FileShare.Read) )
            using (var writer = new StreamWriter(stream))
            {
                // ヘッダ出力
                writer.WriteLine("#include \"mosc_def.h\"");
                writer.WriteLine("#include \"unit_def.h\"");
                writer.WriteLine("#include \"mosc_appdef_unit.h\"");
                // The script includes its own header and one _param.h for each name registered
                // through AddScriptReference.
                writer.WriteLine("#include \"{0}\"", paramFilename);
                foreach(var item in ScriptReferences)
                {
                    writer.WriteLine("#include \"{0}_param.h\"", item);
                }
                writer.WriteLine("");
                writer.WriteLine("/*head majorVer, minorVer, regNo, fiberNo, localSize, stackSize*/");
                // This is a fixed header, and its comment gives 64 registers, so ReturnRegister 63
                // is the last one.
                writer.WriteLine("head(0, 0, 64, 1, 0x1000, 0x400);");
                writer.WriteLine("");

                // 変数定義出力
                foreach (var item in ScriptVariables)
                {
                    // Every non-constant entry, shared ones included, is bound to its register,
                    // for example #define hp 5.
                    if(!(item.Node is ConstantNodeBase))
                    {
                        writer.WriteLine("#define {0} {1}", item.Name, item.RegisterNumber);
                    }
                }
                writer.WriteLine("");

                // ブロック出力
                foreach (var block in ScriptBlocks)
                {
                    // Each block prints as a [name] label followed by its lines, each tab-indented
                    // and ending in a semicolon, for example [initialize] then exit();.
                    writer.WriteLine("[{0}]", block.Name);
                    foreach (var line in block.Lines)
                    {
                        writer.WriteLine("\t{0};", line);
                    }
                    writer.WriteLine("");
                }
            }
        }

        internal void AddScriptReference(string UnitName)
        {
            // Duplicates are ignored, so each referenced name yields one #include.
            if(!ScriptReferences.Contains(UnitName))
            {
                ScriptReferences.Add(UnitName);
            }
        }
    }
}
