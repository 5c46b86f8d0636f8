using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
	public class ConnectOutputPin : ConnectPin
	{
		public ConnectOutputPin()
		{
			Name = "Out";
		}

		internal override void	OnGUI()
		{
			base.OnGUI();

			if (GUI.Button(new Rect(Rect.width-18, Rect.y, 16, 16), ""))
			{
				OnConnect();
			}
			if (GUI.Button(new Rect(Rect.width - 38, Rect.y, 20, 16), "-")) {
				OnSwitchConnect();
			}
			GUI.Label(new Rect(Rect.width - 40 - (Name.Length * 9), Rect.y, Name.Length * 9, 16), Name, "RightLabel");
		}

		protected virtual void OnSwitchConnect()
		{
			var edittingConnection = Parent.Parent.EdittingConnection;

			// 接続している線から出力部分を削除して編集中の線にする
			foreach (var line in Parent.Parent.Connections) {
				if (line.OutputPin == this) {
					Parent.Parent.Connections.Remove(line);
					Parent.Parent.EdittingConnection = line;
					line.OutputPin = null;
					line.Color = Color.red;
					break;
				}
			}

			// 編集中の線をつなげられるようであれば繋げる
			if (edittingConnection != null
				&& edittingConnection.OutputPin == null) {
				edittingConnection.OutputPin = this;
				edittingConnection.Color = Color.white;
				Parent.Parent.Connections.Add(edittingConnection);
				if (Parent.Parent.EdittingConnection == edittingConnection) {
					Parent.Parent.EdittingConnection = null;
				}
			}
		}

		protected virtual void OnConnect()
		{
			var edittingConnection = Parent.Parent.EdittingConnection;
			if (edittingConnection == null) {
				edittingConnection = new Connection();
				edittingConnection.OutputPin = this;
				edittingConnection.Color = Color.red;
				Parent.Parent.EdittingConnection = edittingConnection;
				return;
			}
			else if (edittingConnection.OutputPin == null) {
				edittingConnection.OutputPin = this;
				edittingConnection.Color = Color.white;
				Parent.Parent.Connections.Add(edittingConnection);
				Parent.Parent.EdittingConnection = null;
			}
		}
	}
}
