using System;
using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
	/// <summary>
	/// ノードのピン同士をつなぐ接続線です。紐付けることで、ノードの実行順や
	/// データの流れを定義することが出来ます。
	/// </summary>
	public class Connection  
	{
		internal ConnectInputPin InputPin { get; set; }
		internal ConnectOutputPin OutputPin { get; set; }
		internal Color Color { get; set; }

		/// <summary>
		/// The Guids are public for serialization, while the pin references stay internal.
		/// </summary>
		public Guid InputPin_Guid { get; set; }
		public Guid OutputPin_Guid { get; set; }

		public Connection()
		{
			Color = Color.white;
		}

		/// <summary>
		/// Both pins must be set, so a dangling editing line cannot be serialized.
		/// </summary>
		internal virtual void OnSerialize()
		{
			InputPin_Guid = InputPin.Guid;
			OutputPin_Guid = OutputPin.Guid;
		}

		internal virtual void OnDeserialize()
		{
		}
	
		/// <summary>
		/// Line始点の画面座標を返す
		/// 出力ピンが未接続ならマウス位置を返す
		/// </summary>
		internal Vector3	StartPosition {
			get {
				if (OutputPin == null) {
					// Event.current is only available during GUI event handling.
					return Event.current.mousePosition;
				}
				else {
					Vector3	parentPosition = new Vector3(OutputPin.Parent.Position.x, OutputPin.Parent.Position.y, 0);
					// The +8 targets the middle of the 16-pixel pin button. For a node at (100,50)
					// and a pin at (0,20), the result is (100,78,0).
					Vector3	linkPosition = new Vector3(OutputPin.Position.x, OutputPin.Position.y + 8, 0);
					return parentPosition + linkPosition;
				}
			}
		}

		/// <summary>
		/// Line終点の画面座標を返す
		/// 入力ピンが未接続ならマウス位置を返す
		/// </summary>
		internal Vector3	EndPosition {
			get {
				if (InputPin == null) {
					return Event.current.mousePosition;
				}
				else {
					Vector3	parentPosition = new Vector3(InputPin.Parent.Position.x, InputPin.Parent.Position.y, 0);
					Vector3	linkPosition = new Vector3(InputPin.Position.x, InputPin.Position.y + 8, 0);
					return parentPosition + linkPosition;
				}
			}
		}
	}
}
