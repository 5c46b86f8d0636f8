/*
 * Extends the character-editor context menu with system variable and constant items and the three
 * AI nodes. It also makes state labels created from this menu become AIStateWindow instances that
 * carry their own copy of this menu.
 */
namespace DrateFen.Tools.Editor.AIEditor
{
    using UnityEngine;
    using UnityEditor;
    using DrateFen.Tools.Editor.NodeBase;

    public class NodeMenu : DrateFen.Tools.Editor.CharacterEditorBase.NodeMenu
    {
        protected override void DrawMenuItem(UnityEditor.GenericMenu menu)
        {
            base.DrawMenuItem(menu);

            {
                menu.AddItem(new GUIContent("変数・定数/システム変数"), false, this.OnCreateNode<SystemVariableNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/システム定数"), false, this.OnCreateNode<SystemConstantNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("AI/プレイヤー探知"), false, this.OnCreateNode<AISearchNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("AI/接近移動"), false, this.OnCreateNode<AIApproachNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("AI/ユニット割り込み発生"), false, this.OnCreateNode<AIInterruptUnitNode>, Event.current.mousePosition);
            }
        }

        /// <summary>
        /// Creating the window this way, rather than through the base version, gives a new state
        /// the AI node types. Giving it its own NodeMenu lets right-clicking inside the nested
        /// state offer the same items.
        /// </summary>
        protected override void OnCreateStateWindow(object userData)
        {
            var window = this.CreateNode<AIStateWindow>(userData);
            window.SetMenu(new NodeMenu());
        }
    }
}
