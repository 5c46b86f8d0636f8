/*
 * A constant node that lets the user pick a SystemConstantType and renders it as an integer
 * literal through a fixed lookup table. Its BuildScript emits nothing; its value comes out only as
 * ToString's text.
 */
using UnityEditor;
using DrateFen.Tools.Editor.NodeBase;
using UnityEngine;
using System.Collections.Generic;

namespace DrateFen.Tools.Editor.CharacterEditor
{
	public class SystemConstantNode : ConstantNodeBase
    {
        public SystemConstantType SystemConstantType { get; set; }

        /// <summary>
        /// Filled in the constructor, so each node owns its own copy of the table.
        /// </summary>
        private Dictionary<SystemConstantType, int> typeValues = new Dictionary<SystemConstantType, int>();

		public SystemConstantNode() 
        {
			Title = "システム定数";

            SystemConstantType = SystemConstantType.INPUT;   

			Rect = new Rect( Rect.x, Rect.y, Rect.width, Rect.height + 30.0f );

            // Several members share a number, such as DAMAGE and MOVE (both 2) and INTERRUPT_AI
            // and TAP (both 4). So the emitted text does not identify the chosen member.
            typeValues[SystemConstantType.INPUT] = 1;
            typeValues[SystemConstantType.DAMAGE] = 2;
            typeValues[SystemConstantType.EVENT_MESSAGE] = 3;
            typeValues[SystemConstantType.INTERRUPT_AI] = 4;
            typeValues[SystemConstantType.MOVE] = 2;
            typeValues[SystemConstantType.TAP] = 4;
            typeValues[SystemConstantType.HOLD] = 8;
            typeValues[SystemConstantType.SKILL1] = 16;
            typeValues[SystemConstantType.SKILL2] = 17;
        }

		public override void OnGUI() 
        {
			base.OnGUI();

            SystemConstantType = (SystemConstantType)EditorGUILayout.EnumPopup( SystemConstantType );            

		}

        public override string ToString()
        {
            // For DAMAGE this returns "_i(2)". A SystemConstantType value with no entry in
            // typeValues makes the indexer throw KeyNotFoundException.
            return string.Format( "_i({0})", typeValues[SystemConstantType] );
        }


		public override bool BuildScript( ScriptBuilder builder, ScriptBlock block ) 
        {
            // Adds no line to the block and reports success.
            return true;
        }

	}
}
