/*
 * Defines a graph node that emits one interrupt call line into a script block. The call takes the
 * number typed in the inspector and up to two parameters read from variable nodes wired to the
 * node's two parameter inputs. Any missing parameter is filled with the literal text r(0). After
 * writing its line, the node hands the same block on to whatever follows its output pin.
 */
namespace DrateFen.Tools.Editor.AIEditor
{
    using DrateFen.Tools.Editor.NodeBase;

    public class AIInterruptUnitNode : Node
    {
        /// <summary>
        /// Written unchanged as the first argument of the emitted call. There is no range check, so
        /// any int the field accepts, including negatives, reaches the script.
        /// </summary>
        public int InterruptType { get; set; }

        public AIInterruptUnitNode()
        {
            this.Title = "ユニット割り込み発生";
            this.Color = NodeColor.Green;
            // Grows the default rectangle by 100 wide and 60 high so the integer field fits below
            // the pins.
            this.Rect = new UnityEngine.Rect(this.Rect.x, this.Rect.y, this.Rect.width + 100.0f, this.Rect.height + 60.0f);
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            {
                // The order in which pins are added sets their indexes: the trigger comes first,
                // then Param1 and Param2 follow it. BuildScript reads InputPins[1] and
                // InputPins[2] on that basis.
                var pin = new ConnectInputTriggerPin();
                this.AddInputPin(pin);
            }
            {
                var pin = new ConnectInputPin();
                pin.Name = "Param1";
                this.AddInputPin(pin);
            }
            {
                var pin = new ConnectInputPin();
                pin.Name = "Param2";
                this.AddInputPin(pin);
            }

            {
                var pin = new ConnectOutputPin();
                this.AddOutputPin(pin);
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();

            this.InterruptType = UnityEditor.EditorGUILayout.IntField("割り込みタイプ", this.InterruptType);
        }

        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            ScriptVariable param1 = null;
            ScriptVariable param2 = null;

            {
                // Only the first variable node wired to Param1 is used. It is built into the block
                // first so that builder.FindVariable can resolve it afterwards.
                var nodes = this.Parent.FindConnectedNodes<VariableNodeBase>(this.InputPins[1]);
                if (nodes.Count > 0)
                {
                    // A failed variable build aborts the whole build with no line emitted for this
                    // node.
                    if (nodes[0].BuildScript(builder, block) == false)
                    {
                        return false;
                    }
                    param1 = builder.FindVariable(nodes[0]);
                }
            }

            {
                var nodes = this.Parent.FindConnectedNodes<VariableNodeBase>(this.InputPins[2]);
                if (nodes.Count > 0)
                {
                    if (nodes[0].BuildScript(builder, block) == false)
                    {
                        return false;
                    }
                    param2 = builder.FindVariable(nodes[0]);
                }
            }

            // The four branches cover each mix of connected and missing parameters. For example,
            // with InterruptType 3 and only Param2 wired to variable v, the emitted line is
            // ai_intrupt_unit(3, r(0), v), where v is the variable's string form.
            if (param1 == null)
            {
                if (param2 == null)
                {
                    block.AddLine($"ai_intrupt_unit({this.InterruptType}, r(0), r(0))");
                }
                else
                {
                    block.AddLine($"ai_intrupt_unit({this.InterruptType}, r(0), {param2})");
                }
            }
            else
            {
                if (param2 == null)
                {
                    block.AddLine($"ai_intrupt_unit({this.InterruptType}, {param1}, r(0))");
                }
                else
                {
                    block.AddLine($"ai_intrupt_unit({this.InterruptType}, {param1}, {param2})");
                }
            }

            // Continues the chain in the same block, so following nodes append after this line.
            return this.BuildScriptNextNode(builder, block);
        }
    }
}
