using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
	/// <summary>
	/// Adds nothing to ConnectInputPin; only the type marks the pin as a trigger input.
	/// </summary>
	public class ConnectInputTriggerPin : ConnectInputPin
	{
		public ConnectInputTriggerPin()
		{
		}
	}
}
