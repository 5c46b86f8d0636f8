using System;
using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
	/// <summary>
	/// リンク用ノードの可変部分
	/// </summary>
	public class ConnectPin
	{
		private Rect m_rect;
		public string	Name { get; set; }
		public Guid Guid { get; set; }
		/// <summary>
		/// The position is relative to the parent node. Setting it moves min while max stays fixed,
		/// so the size changes.
		/// </summary>
		public Vector2 Position { 
			get {
				return m_rect.min;
			}
			set {
				m_rect.min = value;
			}
		}

		internal Rect Rect { 
			get
			{
				return m_rect;
			}
			set
			{
				m_rect = value;
			}
		}
		
		internal Node Parent { get; set; }
		
		public ConnectPin()
		{
			// Each pin gets a new Guid, which Connection stores when serializing.
			Guid = System.Guid.NewGuid();
		}
		
		internal virtual void OnGUI()
		{
		}
	}
}
