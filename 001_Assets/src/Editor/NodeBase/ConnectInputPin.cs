using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
	public class ConnectInputPin : ConnectPin
	{
		public ConnectInputPin()
		{
			Name = "In";
		}

		internal override void	OnGUI()
		{
			base.OnGUI();

			if (GUI.Button(new Rect(Position.x, Position.y, 16, 16), ""))
			{
				// 編集中の接続線を開始、または完了する
				var	edittingConnection = Parent.Parent.EdittingConnection;
				if (edittingConnection == null) {
					edittingConnection = new Connection();
					edittingConnection.InputPin = this;
					edittingConnection.Color = Color.red;
					Parent.Parent.EdittingConnection = edittingConnection;
				}
				else if (edittingConnection.InputPin == null) {
					edittingConnection.InputPin = this;
					edittingConnection.Color = Color.white;
					Parent.Parent.Connections.Add(edittingConnection);
					Parent.Parent.EdittingConnection = null;
				}
			}

			if (GUI.Button(new Rect(Position.x+16, Position.y, 20, 16), "-"))
			{
				// ConnectorNode解除
				var prevSelectConnectionLine = Parent.Parent.EdittingConnection;

				// 接続している有る線からInputPinを外して編集線にする
				foreach (var line in Parent.Parent.Connections) {
					// The break is required, because removing from Connections inside the foreach
					// would fail on the next iteration.
					if (line.InputPin == this) {
						Parent.Parent.Connections.Remove(line);
						Parent.Parent.EdittingConnection = line;
						line.InputPin = null;
						line.Color = Color.red;
						break;
					}
				}

				// 編集線もきれいに接続できる時はつなげる
				if (prevSelectConnectionLine != null
				&& prevSelectConnectionLine.InputPin == null) {
					prevSelectConnectionLine.InputPin = this;
					prevSelectConnectionLine.Color = Color.white;
					Parent.Parent.Connections.Add(prevSelectConnectionLine);
					// If a line was just detached, it stays as the editing line. Otherwise editing
					// ends here.
					if (Parent.Parent.EdittingConnection == prevSelectConnectionLine) {
						Parent.Parent.EdittingConnection = null;
					}
				}
			}

			// The label width allows 9 pixels per character of Name.
			GUI.Label(new Rect(Position.x + 36, Position.y, Name.Length * 9, 16), Name);
		}
	}
}
