/*
 * Defines a graph node that writes one search call into a script block, using a float range edited
 * in the inspector. After writing the call, it continues to the node wired to its output.
 */
namespace DrateFen.Tools.Editor.AIEditor
{
    using DrateFen.Tools.Editor.NodeBase;

    public class AISearchNode : Node
    {
        public float Range { get; set; }

        public AISearchNode()
        {
            this.Title = "プレイヤー探知";
            this.Color = NodeColor.Green;
            this.Rect = new UnityEngine.Rect(this.Rect.x, this.Rect.y, this.Rect.width + 100.0f, this.Rect.height + 30.0f);
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            {
                var pin = new ConnectInputTriggerPin();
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

            this.Range = UnityEditor.EditorGUILayout.FloatField("範囲", this.Range);
        }

        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // Invariant formatting keeps the decimal point a dot whatever the editor's culture.
            // The f specifier fixes two decimals, so a Range of 2.5 is emitted as
            // ai_Search(_f(2.50f)).
            block.AddLine(System.FormattableString.Invariant($"ai_Search(_f({this.Range:f}f))"));

            return this.BuildScriptNextNode(builder, block);
        }
    }
}
