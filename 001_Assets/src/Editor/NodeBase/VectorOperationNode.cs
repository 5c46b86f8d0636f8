/*
 * Graph node that emits one vector operation chosen in the editor. Up to three variable operands
 * come from the Arg1 to Arg3 input pins. Each operation checks that the operands it needs are
 * wired, then emits a call such as dot(a, b) and continues the trigger chain. The popup labels and
 * the emitted opcode names are both indexed by the operation's integer value.
 */
using System;
using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// ベクトル演算ードクラス
    /// </summary>
    public class VectorOperationNode : Node
    {
        // プロパティ //

        /// <summary>オペレーション</summary>
        public VectorOperationType Operation { get; set; }

        /// <summary>
        /// 軸
        /// </summary>
        public Axis Axis { get; set; }

        // コンストラクタ //

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VectorOperationNode()
        {
            Title = "ベクトル計算";
            Color = NodeColor.Green;
            Rect = new Rect(Rect.x, Rect.y, Rect.width, Rect.height + 80.0f);
            Axis = Axis.X;

            // opNumbers holds 0, 1, 2 and so on, so the value the popup returns is the index
            // itself.
            for (int i = 0; i < (int)VectorOperationType.Max; i++)
            {
                opNumbers[i] = i;
            }
            // Twelve names are written, so VectorOperationType.Max must be at least 12 or these
            // assignments throw. Their order must also stay aligned with mopcode in BuildScript,
            // which shares the same indexing.
            opNames[0] = "Scale";
            opNames[1] = "Length";
            opNames[2] = "LengthSqr";
            opNames[3] = "Distance";
            opNames[4] = "DistanceSqr";
            opNames[5] = "Normalize";
            opNames[6] = "Dot";
            opNames[7] = "Cross";
            opNames[8] = "Lerp";
            opNames[9] = "Unit";
            opNames[10] = "Zero";
            opNames[11] = "One";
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

            // Inputs 1 to 3 are Arg1 to Arg3, which BuildScript reads by index, and input 0 is the
            // trigger.
            inputpin = new ConnectInputPin();
            inputpin.Name = "Arg1";
            AddInputPin(inputpin);
            inputpin = new ConnectInputPin();
            inputpin.Name = "Arg2";
            AddInputPin(inputpin);
            inputpin = new ConnectInputPin();
            inputpin.Name = "Arg3";
            AddInputPin(inputpin);

            ConnectOutputPin outputpin = new ConnectOutputTriggerPin();
            AddOutputPin(outputpin);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these arrays exist by the time
        /// the constructor fills them.
        /// </summary>
        private int[] opNumbers = new int[(int)VectorOperationType.Max];
        private string[] opNames = new string[(int)VectorOperationType.Max];

        /// <summary>
        /// GUI
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            // IntPopup shows opNames and stores the matching opNumbers value, so the chosen index
            // becomes Operation.
            Operation = (VectorOperationType)EditorGUILayout.IntPopup((int)Operation, opNames, opNumbers);
            // Axis is editable only for Unit, the only operation that reads it.
            switch(Operation)
            {
                case VectorOperationType.Unit:
                    Axis = (Axis)EditorGUILayout.EnumPopup("軸", Axis);
                    break;
            }
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            ScriptVariable arg1 = null;
            ScriptVariable arg2 = null;
            ScriptVariable arg3 = null;
            // Every wired argument is built and looked up up front, even if the operation ignores
            // it, and an unwired pin leaves its argument null.
            var nodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
            if (nodes.Count > 0)
            {
                if (nodes[0].BuildScript(builder, block) == false)
                {
                    return false;
                }
                arg1 = builder.FindVariable(nodes[0]);
            }
            nodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[2]);
            if (nodes.Count > 0)
            {
                if (nodes[0].BuildScript(builder, block) == false)
                {
                    return false;
                }
                arg2 = builder.FindVariable(nodes[0]);
            }
            nodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[3]);
            if (nodes.Count > 0)
            {
                if (nodes[0].BuildScript(builder, block) == false)
                {
                    return false;
                }
                arg3 = builder.FindVariable(nodes[0]);
            }

            // Indexed by (int)Operation in the same order as opNames, so the index labelled Dot
            // there gives dot here.
            string[] mopcode = new string[] {
                "scale", "len", "lenSqr", "dist", "distSqr",
                "normalize", "dot", "cross", "lerp", "unit", "zero","one"
            };
            switch (Operation)
            {
                // Zero and One take no operands, so they emit calls like zero().
                case VectorOperationType.Zero:
                case VectorOperationType.One:
                    block.AddLine(string.Format("{0}()", mopcode[(int)Operation]));
                    break;

                case VectorOperationType.Length:
                case VectorOperationType.LengthSqr:
                case VectorOperationType.Normalize:
                    // One-operand operations require only Arg1, for example len(<arg1>).
                    if (arg1 == null)
                    {
                        Debug.LogErrorFormat("Arg1に変数が設定されていません。: {0}", Path);
                        return false;
                    }
                    block.AddLine(string.Format("{0}({1})", mopcode[(int)Operation], arg1));
                    break;
                case VectorOperationType.Scale:
                case VectorOperationType.Distance:
                case VectorOperationType.DistanceSqr:
                case VectorOperationType.Dot:
                case VectorOperationType.Cross:
                    // Two-operand operations require Arg1 and Arg2, for example dot(<arg1>,
                    // <arg2>), and Arg3 is ignored.
                    if (arg1 == null || arg2 == null)
                    {
                        Debug.LogErrorFormat("Arg1/Arg2に変数が設定されていません。: {0}", Path);
                        return false;
                    }
                    block.AddLine(string.Format("{0}({1}, {2})", mopcode[(int)Operation], arg1, arg2));
                    break;
                case VectorOperationType.Lerp:
                    // Lerp requires all three arguments, which are emitted in pin order.
                    if (arg1 == null || arg2 == null || arg3 == null)
                    {
                        Debug.LogErrorFormat("Arg1/Arg2/Arg3に変数が設定されていません。: {0}", Path);
                        return false;
                    }
                    block.AddLine(string.Format("{0}({1}, {2}, {3})", mopcode[(int)Operation], arg1, arg2, arg3));
                    break;
                case VectorOperationType.Unit:
                    // Unit takes no variable, and its Axis value is passed as an integer literal
                    // inside _i(...).
                    block.AddLine(string.Format("{0}(_i({1}))", mopcode[(int)Operation],(int)Axis));
                    break;
                // Any value without a case, such as Max, throws.
                default: throw new NotImplementedException();
            }

            return BuildScriptNextNode(builder, block);
        }
    }
}
