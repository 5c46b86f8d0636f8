/*
 * Defines the character editor's state window: a StateWindow whose child nodes can be saved and
 * loaded with XmlSerializer as any of the character node types listed on its Children property.
 */
using System.Collections.Generic;
using UnityEngine;
using DrateFen.Tools.Editor.NodeBase;
using DrateFen.Tools.Editor.CharacterEditorBase;

using System.Xml.Serialization;

namespace DrateFen.Tools.Editor.CharacterEditor
{
    /// <summary>
    /// A state window that can hold character nodes and can itself be nested inside another state
    /// window.
    /// </summary>
    public class CharacterStateWindow : StateWindow
    {
        /// <summary>
        /// Children only calls the base property; it is overridden so that XmlSerializer gets one
        /// XmlArrayItem per concrete Node type it may meet in the list. Each element is written
        /// under its type name and read back as that type. If a Node subclass placed in a window is
        /// missing here, serialization throws InvalidOperationException. CharacterStateWindow is
        /// listed too, so a window can contain another window.
        /// </summary>
        [XmlArrayItem(typeof(ReturnVariableNode))]
        [XmlArrayItem(typeof(VectorOperationNode))]
        [XmlArrayItem(typeof(SetVariableNode))]
        [XmlArrayItem(typeof(ConstantNode))]
        [XmlArrayItem(typeof(VariableNode))]
        [XmlArrayItem(typeof(LocalMemoryNode))]
        [XmlArrayItem(typeof(SystemConstantNode))]
        [XmlArrayItem(typeof(GetInflluenceNode))]
        [XmlArrayItem(typeof(SetInflluenceNode))]
        [XmlArrayItem(typeof(WaitNode))]
        [XmlArrayItem(typeof(GetStageMasterNode))]
        [XmlArrayItem(typeof(GetUnitMasterNode))]
        [XmlArrayItem(typeof(GetPlayerMasterNode))]
        [XmlArrayItem(typeof(GetEnemyMasterNode))]
        [XmlArrayItem(typeof(GetBulletMasterNode))]
        [XmlArrayItem(typeof(GetEventMasterNode))]
        [XmlArrayItem(typeof(GetUnitPositionNode))]
        [XmlArrayItem(typeof(GetUnitParameterNode))]
        [XmlArrayItem(typeof(SendUnitMessageNode))]
        [XmlArrayItem(typeof(GetRandNode))]
        [XmlArrayItem(typeof(UnitCreateNode))]
        [XmlArrayItem(typeof(ArithmeticOperationNode))]
        [XmlArrayItem(typeof(SystemVariableNode))]
		[XmlArrayItem(typeof(UnitDeleteNode))]
		[XmlArrayItem(typeof(LogicalOperationNode))]
        [XmlArrayItem(typeof(SubCollisionNode))]
        [XmlArrayItem(typeof(GenerateBulletNode))]
        [XmlArrayItem(typeof(MoveFrontNode))]
        [XmlArrayItem(typeof(RespawnNode))]
        [XmlArrayItem(typeof(SetUnitBuffStatusNode))]
        [XmlArrayItem(typeof(CharacterStateWindow))]
        [XmlArrayItem(typeof(InterruptNode))]
        [XmlArrayItem(typeof(AnimationParameterNode))]
        [XmlArrayItem(typeof(StartNode))]
        [XmlArrayItem(typeof(FinishNode))]
        [XmlArrayItem(typeof(BranchNode))]
		[XmlArrayItem(typeof(DebugPrintNode))]
        [XmlArrayItem(typeof(IfCompareNode))]
        [XmlArrayItem(typeof(IfNode))]
        public override List<Node> Children { get { return base.Children; } }

    }
}
