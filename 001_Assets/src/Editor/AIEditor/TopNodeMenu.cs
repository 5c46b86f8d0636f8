/*
 * Used as the top-level AI menu, it adds an interrupt item on top of everything the AI menu lists.
 * Nested states get the plain AI NodeMenu, so only the top level offers it.
 */
namespace DrateFen.Tools.Editor.AIEditor
{
    using UnityEditor;
    using UnityEngine;

    public class TopNodeMenu : NodeMenu
    {
        protected override void DrawMenuItem(GenericMenu menu)
        {
            base.DrawMenuItem(menu);

            {
                menu.AddItem(new GUIContent("システム処理/割り込み処理"), false, this.OnCreateNode<NodeBase.InterruptNode>, Event.current.mousePosition);
            }
        }
    }
}
