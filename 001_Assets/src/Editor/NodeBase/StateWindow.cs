/*
 * Treats a named state as a node holder whose own sub-graph begins at a single start node. When
 * built, it emits a jump by name into the calling block and terminates that block. If no block
 * with its name exists yet, it creates one, builds the nodes reached from its start node into that
 * block, and then continues to its own successors. The name typed in the inspector serves both as
 * the window title and as the block name.
 */
namespace DrateFen.Tools.Editor.NodeBase
{
    using UnityEngine;
    using UnityEditor;
    using System;
    using System.Linq;

    public class StateWindow : NodeHolder
    {
        public StateWindow() : base()
        {
            this.Title = "ステートラベル";
            this.Type = NodeType.Normal;
            // Width grows by 10 over the default and height is fixed at 80.
            this.Rect = new Rect(this.Rect.x, this.Rect.y, this.Rect.width + 10.0f, 80.0f);
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            {
                var it = new ConnectInputTriggerPin();
                this.AddInputPin(it);
            }
            {
                var it = new ConnectOutputTriggerPin();
                this.AddOutputPin(it);
            }

            {
                // Every new state starts with its entry node already inside, so BuildScript's
                // single-start-node check passes until the user adds or removes one.
                var it = new StartNode();
                it.OnInitialize();
                this.AddNode(it);
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();

            this.Name = EditorGUILayout.TextField(this.Name);
            // An empty name falls back to the default label for the title, but Name itself stays
            // empty and is still used as the block name in BuildScript.
            if (string.IsNullOrEmpty(this.Name))
            {
                this.Title = "ステートラベル";
            }
            else
            {
                this.Title = this.Name;
            }
        }

        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // A null block means this state is the build's entry point; otherwise the caller's
            // block ends with a jump here and takes no further lines.
            if (block != null)
            {
                block.AddLine(string.Format("bra({0})", this.Name));
                block.IsTerminated = true;
            }
            {
                // An existing block with this name means this state was already built, so it
                // returns without building again. Because the block is registered below before its
                // contents are built, a loop leading back to this state stops here instead of
                // recursing.
                var ret = builder.ScriptBlocks.Find(it => it.Name == this.Name);
                if (ret != null)
                {
                    return true;
                }
            }

            block = new ScriptBlock(this.Name);
            builder.ScriptBlocks.Add(block);

            {
                var startNodes = this.FindNode<StartNode>();
                // Exactly one start node is required; zero or several fail the build and log this
                // holder's path.
                if (1 < startNodes.Count)
                {
                    Debug.LogErrorFormat("開始ノードが複数あります。: {0}", this.Path);
                    return false;
                }
                if (startNodes.Count == 0)
                {
                    Debug.LogErrorFormat("開始ノードが見つかりません。: {0}", this.Path);
                    return false;
                }

                // Builds every node wired to the start node's first output pin, in connection
                // order. All of them write into the new block.
                var nodes = this.FindConnectedNodes<Node>(startNodes[0].OutputPins[0]);
                foreach (var it in nodes)
                {
                    if (it.BuildScript(builder, block) == false)
                    {
                        return false;
                    }
                }
            }

            // Successors of the state itself are built into the new block, after the state's own
            // contents.
            return this.BuildScriptNextNode(builder, block);
        }
    }
}
