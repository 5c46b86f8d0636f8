/*
 * Graph node that copies the variable wired into its Value input into the variable wired to its
 * Value output, then continues the trigger chain. A local-memory target is written with lmemset
 * using its derived name, and any other target gets a typed load opcode.
 */
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 整数設定ードクラス
    /// </summary>
    public class SetVariableNode : Node
    {
        // コンストラクタ //

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetVariableNode()
        {
            Title = "変数の設定";
            Color = NodeColor.Green;
            Rect = new Rect(Rect.x, Rect.y, 150f, 80f);
        }

        // メソッド //

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();

            ConnectInputPin inputpin = new ConnectInputTriggerPin();
            AddInputPin(inputpin);

            // Input 1 and output 1 are the Value pins, which BuildScript reads by index.
            inputpin = new ConnectInputPin();
            inputpin.Name = "Value";
            AddInputPin(inputpin);

            ConnectOutputPin outputpin = new ConnectOutputTriggerPin();
            AddOutputPin(outputpin);

            outputpin = new ConnectOutputPin();
            outputpin.Name = "Value";
            AddOutputPin(outputpin);
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        public override bool BuildScript(ScriptBuilder builder,ScriptBlock block)
        {
            var nodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
            ScriptVariable inputvar = null;
            if(nodes.Count > 0)
            {
                inputvar = builder.FindVariable(nodes[0]);
                // The source node emits its own lines first, so a local-memory source, for
                // example, is loaded before it is copied.
                if (nodes[0].BuildScript(builder, block)==false)
                {
                    return false;
                }
            }
            // The target node is only looked up, not built, so no load is emitted for it.
            var outnodes = Parent.FindConnectedNodes<VariableNodeBase>(OutputPins[1]);
            ScriptVariable outputvar = null;
            if (outnodes.Count > 0)
            {
                outputvar = builder.FindVariable(outnodes[0]);
            }
            // Both ends must be wired, otherwise the build fails with a logged error.
            if(inputvar == null || outputvar == null)
            {
                Debug.LogErrorFormat("変数が接続されていません。");
                return false;
            }


            // For a local-memory target with LocalName ENEMY01_HP this emits lmemset(ENEMY01_HP,
            // <source>).
            if(outputvar.Scope == VariableScope.LocalMemory)
            {
                block.AddLine(string.Format(
                    "lmemset({0}, {1})",
                    outputvar.LocalName,
                    inputvar));
            }
            else
            {
                string mcode;
                // Other targets pick the opcode from their own type, so an Int target emits
                // ldi(<target>, <source>).
                switch (outputvar.Type)
                {
                    case VariableType.Byte: mcode = "ldb"; break;
                    case VariableType.Int: mcode = "ldi"; break;
                    case VariableType.Short: mcode = "lds"; break;
                    case VariableType.Float: mcode = "ldf"; break;
                    case VariableType.Vector3: mcode = "ldv"; break;
                    default: throw new System.NotImplementedException();
                }
                block.AddLine(string.Format(
                   "{0}({1}, {2})",
                   mcode, outputvar,
                   inputvar));
            }

            return BuildScriptNextNode(builder, block);
        }
    }
}
