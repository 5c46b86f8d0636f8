using System;
using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
	public class ConnectOutputTriggerPin : ConnectOutputPin
	{
		/// <summary>
		/// The count check must come before base.OnConnect, or the one-connection limit is
		/// bypassed.
		/// </summary>
		protected override void OnConnect()
		{
			var	connections = Parent.Parent.FindConnection(this);
			if (0 < connections.Count) {
				// TriggerPinは１つのみ接続できる
				// すでに接続済みなら何もしない
				return;
			}
			base.OnConnect();
		}
	}
}
