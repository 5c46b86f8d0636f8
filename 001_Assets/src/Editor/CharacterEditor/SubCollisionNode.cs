/*
 * A trigger-chain node that emits a Unit_SubCollision call from an editable offset, range and
 * time, then passes building on to the next node.
 */
using UnityEditor;
using DrateFen.Tools.Editor.NodeBase;
using UnityEngine;
using System;

using System.Xml.Serialization;

namespace DrateFen.Tools.Editor.CharacterEditor
{
	public class SubCollisionNode : Node 
    {
        public Vector3 Offset { get; set; }
        public float Range { get; set; }
        public float Time { get; set; }

		public SubCollisionNode() 
        {
			Title = "サブコリジョン";

			Color = NodeColor.Green;

            // Sets an absolute size of 200 by 120, not an increase over the default, so that three
            // fields fit.
            Rect = new Rect( Rect.x, Rect.y, 200f, 120f ); 
		}

		public override void OnInitialize() 
        {
			base.OnInitialize();

			ConnectInputPin inputPin = new ConnectInputTriggerPin();
			AddInputPin( inputPin );

			ConnectOutputPin outputPin = new ConnectOutputTriggerPin();
			AddOutputPin( outputPin );
		}

        public override void OnGUI()
        {
            base.OnGUI();
          
            Offset = EditorGUILayout.Vector3Field( "オフセット", Offset );
            Range = EditorGUILayout.FloatField("効果範囲", Range);
            Time = EditorGUILayout.FloatField("効果時間", Time);
        }

        public override bool BuildScript( ScriptBuilder builder, ScriptBlock block ) 
        {
			// Formats with InvariantCulture and two decimals. For example, Offset (0, 1, 0), Range
			// 2.5 and Time 0.5 give "Unit_SubCollision(0.00f, 1.00f, 0.00f, _f(2.50f),
			// _f(0.50f))".
			block.AddLine( string.Format( System.Globalization.CultureInfo.InvariantCulture, "Unit_SubCollision({0:f}f, {1:f}f, {2:f}f, _f({3:f}f), _f({4:f}f))", Offset.x, Offset.y, Offset.z, Range, Time ) );

			return BuildScriptNextNode( builder, block );
        }

    }

}
