/*
 * Makes a state container for the AI editor whose child list can hold the shared flow and variable
 * nodes, the character-editor nodes and the AI-specific nodes. That includes further AIStateWindow
 * instances, so states can nest. It adds no behaviour of its own: it only widens the set of
 * concrete types XML serialization accepts in Children.
 */
namespace DrateFen.Tools.Editor.AIEditor
{
    using UnityEngine;
    using DrateFen.Tools.Editor.NodeBase;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using DrateFen.Tools.Editor.CharacterEditor;

    public class AIStateWindow : StateWindow
    {
        /// <summary>
        /// Each XmlArrayItem entry registers one concrete Node subclass that XmlSerializer may
        /// write into and read back from the Children array. A child whose type is absent from this
        /// list cannot be serialized. Listing AIStateWindow itself lets nested states round-trip.
        /// </summary>
        [XmlArrayItem(typeof(CharacterEditorBase.GetUnitParameterNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.GetStageMasterNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.GetUnitMasterNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.GetPlayerMasterNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.GetEnemyMasterNode))]
        [XmlArrayItem(typeof(StartNode))]
        [XmlArrayItem(typeof(FinishNode))]
        [XmlArrayItem(typeof(InterruptNode))]
        [XmlArrayItem(typeof(DebugPrintNode))]
        [XmlArrayItem(typeof(IfNode))]
        [XmlArrayItem(typeof(IfCompareNode))]
        [XmlArrayItem(typeof(LogicalOperationNode))]
        [XmlArrayItem(typeof(ArithmeticOperationNode))]
        [XmlArrayItem(typeof(VectorOperationNode))]
        [XmlArrayItem(typeof(SetVariableNode))]
        [XmlArrayItem(typeof(ConstantNode))]
        [XmlArrayItem(typeof(VariableNode))]
        [XmlArrayItem(typeof(LocalMemoryNode))]
        [XmlArrayItem(typeof(ReturnVariableNode))]
        [XmlArrayItem(typeof(GetInflluenceNode))]
        [XmlArrayItem(typeof(SetInflluenceNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.WaitNode))]
        [XmlArrayItem(typeof(BranchNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.GetBulletMasterNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.GetEventMasterNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.GetUnitPositionNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.SendUnitMessageNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.GetRandNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.UnitCreateNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.UnitDeleteNode))]
        [XmlArrayItem(typeof(CharacterEditorBase.SetUnitBuffStatusNode))]
        [XmlArrayItem(typeof(SystemVariableNode))]
        [XmlArrayItem(typeof(SystemConstantNode))]
        [XmlArrayItem(typeof(AnimationParameterNode))]
        [XmlArrayItem(typeof(SubCollisionNode))]
        [XmlArrayItem(typeof(AISearchNode))]
        [XmlArrayItem(typeof(AIApproachNode))]
        [XmlArrayItem(typeof(AIInterruptUnitNode))]
        [XmlArrayItem(typeof(AIStateWindow))]
        public override List<Node> Children
        {
            // The getter returns the base list unchanged. The serializer fills this list on load,
            // since the property exposes no setter here.
            get
            {
                return base.Children;
            }
        }
    }
}
