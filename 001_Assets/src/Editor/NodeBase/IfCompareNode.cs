/*
 * Compiles a two-operand comparison or bitwise test into a conditional jump. BuildScript resolves
 * both operand variables and requires a state label or branch node on the True output. It then
 * writes either a typed cmp instruction followed by a branch instruction, or, for and/or/xor, a
 * load, an operation on register 2 and a jump taken when the result is non-zero. Nodes on the
 * False output are built inline in the same block after the jump, and the True state is built
 * last, with a null block.
 */
using DrateFen;
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 比較分岐ノード
    /// </summary>
    public class IfCompareNode : LogicalOperationNodeBase
    {
        /// <summary>
        /// 比較分岐ノード
        /// </summary>
        public IfCompareNode() : base()
        {
            this.Title = "比較分岐";
            // The fixed 150 by 100 size replaces the 80-high rectangle set by the base class.
            this.Rect = new Rect(Rect.x, Rect.y, 150, 100);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            var inPin = new ConnectInputTriggerPin();
            AddInputPin(inPin);

            // OutputPins[0] is True and OutputPins[1] is False; BuildScript looks them up by these
            // indices.
            var pin = new ConnectOutputTriggerPin();
            pin.Name = "True";
            AddOutputPin(pin);
            pin = new ConnectOutputTriggerPin();
            pin.Name = "False";
            AddOutputPin(pin);
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            List<VariableNodeBase> nodes = Parent.FindConnectedNodes<VariableNodeBase>(this.InputPins[1]);
            ScriptVariable input1 = null;
            if (nodes.Count > 0)
            {
                // The variable is looked up before its node builds; the node's own lines still
                // land in this block ahead of the compare.
                input1 = builder.FindVariable(nodes[0]);
                if (!nodes[0].BuildScript(builder, block))
                {
                    return false;
                }
            }
            else
            {
                // A missing operand is logged with the pin name and node path, and the build
                // fails.
                Debug.LogErrorFormat("{0}が設定されていません。: {1}", this.InputPins[1].Name, Path);
                return false;
            }

            nodes = Parent.FindConnectedNodes<VariableNodeBase>(this.InputPins[2]);
            ScriptVariable input2 = null;
            if (nodes.Count > 0)
            {
                input2 = builder.FindVariable(nodes[0]);
                if (!nodes[0].BuildScript(builder, block))
                {
                    return false;
                }
            }
            else
            {
                Debug.LogErrorFormat("{0}が設定されていません。: {1}", this.InputPins[2].Name, Path);
                return false;
            }

            var nodesTrue = Parent.FindConnectedNodes<StateWindow>(this.OutputPins[0]);
            // A StateWindow target takes priority over a BranchNode target when both are
            // connected, and only the first entry of either list is used.
            var nodesBranchTrue = Parent.FindConnectedNodes<BranchNode>(this.OutputPins[0]);
            // 何も接続されていない場合。
            if (nodesTrue.Count == 0 && nodesBranchTrue.Count == 0)
            {
                Debug.LogErrorFormat("{0}にステートラベルかブランチ実行が設定されていません。: {1}", this.OutputPins[0].Name, Path);
                return false;
            }

            string def = "";
            switch (this.Operation)
            {
                case LogicalOperation.Equal:
                case LogicalOperation.NotEqual:
                case LogicalOperation.Greater:
                case LogicalOperation.GreaterEqual:
                case LogicalOperation.Lesser:
                case LogicalOperation.LesserEqual:
                    def = "cmp";
                    // The suffix comes from the second operand's type only; two Int operands with
                    // Greater give cmpi(a, b) followed by bgt(Label). Vector3 or any other type
                    // falls to default and fails the build.
                    switch (input2.Type)
                    {
                        case VariableType.Byte:
                            def += "b";
                            break;
                        case VariableType.Short:
                            def += "s";
                            break;
                        case VariableType.Int:
                            def += "i";
                            break;
                        case VariableType.Float:
                            def += "f";
                            break;
                        default:
                            Debug.LogErrorFormat("Vectorは指定できません。: {0}", Path);
                            return false;
                    }
                    // Operands print through ScriptVariable.ToString, so a constant appears as its
                    // literal, such as _i(5), and any other variable as r(Name).
                    block.AddLine(string.Format("{0}({1}, {2})", def, input1, input2));
                    switch (this.Operation)
                    {
                        case LogicalOperation.Equal:
                            def = "beq";
                            break;
                        case LogicalOperation.NotEqual:
                            def = "bne";
                            break;
                        case LogicalOperation.Greater:
                            def = "bgt";
                            break;
                        case LogicalOperation.GreaterEqual:
                            def = "bge";
                            break;
                        case LogicalOperation.Lesser:
                            def = "blt";
                            break;
                        case LogicalOperation.LesserEqual:
                            def = "ble";
                            break;
                    }
                    // The branch jumps to the StateWindow's name if one is connected, otherwise to
                    // the BranchNode's name.
                    if (nodesTrue.Count > 0)
                    {
                        block.AddLine(string.Format("{0}({1})", def, nodesTrue[0].Name));
                    }
                    else
                    {
                        block.AddLine(string.Format("{0}({1})", def, nodesBranchTrue[0].Name));
                    }
                    break;
                // And, Or, Xor and any other operation go through the private overload, which
                // tests the combined value against zero.
                default:
                {
                        if (nodesTrue.Count > 0)
                        {
                            if (!BuildScript(block, input1, input2, nodesTrue[0].Name))
                            {
                                return false;
                            }
                        }
                        else if (!BuildScript(block, input1, input2, nodesBranchTrue[0].Name))
                        {
                            return false;
                        }
                    }
                    break;
            }

            // Every node on the False pin is built into the current block after the jump, in list
            // order, so they run when the jump is not taken; any failure stops the build.
            var nodesFalse = Parent.FindConnectedNodes<Node>(this.OutputPins[1]);

            foreach (var node in nodesFalse)
            {
                if (!node.BuildScript(builder, block))
                {
                    return false;
                }
            }

            if (nodesTrue.Count > 0)
            {
                // The True state is built only after the fall-through code and receives a null
                // block; a BranchNode target is not built here.
                return nodesTrue[0].BuildScript(builder, null);
            }
            return true;
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool BuildScript(ScriptBlock block, ScriptVariable inputVar1, ScriptVariable inputVar2, string stateName)
        {
            string def;
            // Loads operand 1 into register 2 using a load that matches its type, applies the
            // operation with operand 2, then jumps to stateName when register 2 is not zero. Only
            // Byte, Short and Int are accepted; for example Int with Or writes ldi(r(2), a),
            // ori(r(2), b) and cmpbne(r(2), _i(0), Label).
            switch (inputVar1.Type)
            {
                case VariableType.Byte:
                    def = "ldb";
                    break;
                case VariableType.Short:
                    def = "lds";
                    break;
                case VariableType.Int:
                    def = "ldi";
                    break;
                default:
                    Debug.LogErrorFormat("and/or/xorは整数が必要です。 : {0}", Path);
                    return false;
            }
            block.AddLine(string.Format("{0}(r(2), {1})", def, inputVar1));
            switch (this.Operation)
            {
                case LogicalOperation.And:
                    def = "and";
                    break;
                case LogicalOperation.Or:
                    def = "or";
                    break;
                case LogicalOperation.Xor:
                    def = "xor";
                    break;
            }
            // The suffix again follows operand 1's type; operand 2's type is not checked.
            switch (inputVar1.Type)
            {
                case VariableType.Byte:
                    def += "b";
                    break;
                case VariableType.Short:
                    def += "s";
                    break;
                case VariableType.Int:
                    def += "i";
                    break;
            }
            block.AddLine(string.Format("{0}(r(2), {1})", def, inputVar2));
            // Register 2 is overwritten, so any value held there before this node is lost.
            block.AddLine(string.Format("cmpbne(r(2), _i(0), {0})", stateName));

            return true;
        }
    }
}
