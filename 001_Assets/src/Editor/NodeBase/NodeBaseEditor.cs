/*
 * A base EditorWindow that draws a NodeHolder graph inside a scroll view below a 25-pixel toolbar
 * strip, and forwards disable and update events to that holder. Derived editors assign Holder and
 * call the base OnGUI; the character editor then draws its toolbar after that call.
 */
using UnityEngine;
using UnityEditor;
using System.Xml.Serialization;

namespace DrateFen.Tools.Editor.NodeBase
{
	/// <summary>
	/// 派生元になるノードエディタ
	/// </summary>
	public class NodeBaseEditor : EditorWindow
	{
		/// <summary>
		/// スクロールのポジション
		/// </summary>
		private Vector2 m_scrollPosition = Vector2.zero;
		public NodeHolder Holder{ get; set;}
		/// <summary>
		/// エディタを有効にした時
		/// </summary>
		public virtual void OnEnable()
		{
			wantsMouseMove = true;
		}
		/// <summary>
		/// エディタを無効にしたとき
		/// </summary>
		public virtual void OnDisable()
		{
			if (Holder != null)
			{
				Holder.OnDisable();
			}
		}
		/// <summary>
		/// 定期処理
		/// </summary>
		public virtual void Update()
		{
			if (Holder != null)
			{
				Holder.Update();
			}
		}
		public virtual void OnGUI ()
		{
			// Scroll bounds start at the origin and grow to cover every child rect, so the content
			// always includes (0,0); for example, children spanning x -50 to 300 give a width of
			// 350.
			Vector2 min = new Vector2(0.0f, 0.0f);
			Vector2 max = new Vector2(0.0f, 0.0f);
			if (Holder != null)
			{
				foreach (Node child in Holder.Children)
				{
					min = Vector2.Min(min, child.Rect.min);
					max = Vector2.Max(max, child.Rect.max);
				}
			}
			Rect scroll_rect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);

			m_scrollPosition = GUI.BeginScrollView(
				new Rect(0, 25, position.width, position.height - 25),
				m_scrollPosition, scroll_rect);

			if (Holder != null)
			{
				title = Holder.Title;
				BeginWindows();
				Holder.DrawChildWindows();
				EndWindows();
			}
			// Together with wantsMouseMove, this keeps the window redrawing as the mouse moves.
			if (Event.current.type == EventType.MouseMove)
			{
				Repaint();
			}
			GUI.EndScrollView();
		}
		/// <summary>
		/// フォーカスを得た時
		/// </summary>
		public virtual void OnFocus()
		{
			// Clears keyboard focus on gaining focus, as OnLostFocus does on losing it.
			GUI.FocusControl("");
		}
		/// <summary>
		/// フォーカスを失った時
		/// </summary>
		public virtual void OnLostFocus()
		{
			GUI.FocusControl("");
		}
	}
}
