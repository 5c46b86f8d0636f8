/*
 * A character-editor node that sits in a trigger chain and emits a Unit_gen_bullet script call
 * built from an editable offset and bullet ID. It then hands script building on to the next node.
 */
using UnityEditor;
using DrateFen.Tools.Editor.NodeBase;
using UnityEngine;

using System.Xml.Serialization;

namespace DrateFen.Tools.Editor.CharacterEditor
{
    public class GenerateBulletNode : Node 
    {
        public Vector3 Offset { get; set; }
        public int BulletID { get; set; }

        public GenerateBulletNode() 
        {
            Title = "弾生成";

            Color = NodeColor.Green;

            // Grows the default node rectangle by 100 in width and 60 in height so the Vector3 and
            // int fields drawn in OnGUI fit.
            Rect = new Rect( Rect.x, Rect.y, Rect.width + 100f, Rect.height + 60f ); 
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
            BulletID = EditorGUILayout.IntField( "弾ID", BulletID );
        }

        public override bool BuildScript( ScriptBuilder builder, ScriptBlock block ) 
        {
			// InvariantCulture keeps "." as the decimal separator whatever the editor's locale,
			// and "f" prints two decimals. For example, Offset (1, 0.5, -2) with BulletID 3 gives
			// "Unit_gen_bullet(1.00f, 0.50f, -2.00f, _i(3))". Finer offsets are rounded to two
			// places.
			block.AddLine( string.Format( System.Globalization.CultureInfo.InvariantCulture, "Unit_gen_bullet({0:f}f, {1:f}f, {2:f}f, _i({3}))", Offset.x, Offset.y, Offset.z, BulletID ) );

			return BuildScriptNextNode( builder, block );
        }

    }

}
