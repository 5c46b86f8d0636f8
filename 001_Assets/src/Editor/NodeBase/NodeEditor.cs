/*
 * Window that shows one NodeHolder's graph. Open binds the holder and the window title, OnGUI puts
 * the holder's name above the base class drawing, and Update closes the window whenever no holder
 * is bound.
 */
using DrateFen;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// ノードエディタ
    /// </summary>
    public class NodeEditor : NodeBaseEditor
    {
        /// <summary>
        /// エディタを開く
        /// </summary>
        /// <param name="nodeHolder"></param>
        internal void Open(NodeHolder nodeHolder)
        {
            this.Holder = nodeHolder;
            this.title = nodeHolder.Title;
            this.Show();
        }

        /// <summary>
        /// 更新時の処理。
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (this.Holder == null)
            {
                // Checked after the base update on every tick, so a window whose holder is null
                // closes itself.
                this.Close();
            }
        }

        /// <summary>
        /// GUI更新時の処理。
        /// </summary>
        public override void OnGUI()
        {
            if(this.Holder != null)
            {
                EditorGUILayout.LabelField(this.Holder.Name);
            }
            base.OnGUI();
        }
    }
}
