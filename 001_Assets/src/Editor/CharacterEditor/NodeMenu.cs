/*
 * Builds the right-click menu for the character editor. It adds character-specific node types
 * under slash-separated submenu paths on top of the base menu's entries. When it creates nested
 * state windows, it gives them the same menu. TopNodeMenu extends it with one more entry for the
 * top level only.
 */
using UnityEngine;
using UnityEditor;


using DrateFen.Tools.Editor.NodeBase;

namespace DrateFen.Tools.Editor.CharacterEditor
{
	// キャラクター管理用ノードメニュー
	public class NodeMenu : CharacterEditorBase.NodeMenu
	{
		public NodeMenu()	{
		}
		
		protected override void DrawMenuItem( GenericMenu menu )
		{
			base.DrawMenuItem( menu );
			// Each entry passes the mouse position at the time the menu is drawn as userData, so
			// OnCreateNode<T> can place the new node where the user clicked.
			menu.AddItem( new GUIContent( "システム処理/ブランチ実行" ), false, OnCreateNode<BranchNode>, Event.current.mousePosition );
			menu.AddItem( new GUIContent( "システム処理/割り込み終了" ), false, OnCreateNode<FinishNode>, Event.current.mousePosition );
			menu.AddItem( new GUIContent( "変数・定数/システム変数" ), false, OnCreateNode<SystemVariableNode>, Event.current.mousePosition );
			menu.AddItem( new GUIContent( "変数・定数/システム定数" ), false, OnCreateNode<SystemConstantNode>, Event.current.mousePosition );		
			menu.AddItem( new GUIContent( "ユニット制御/アニメーションパラメータ" ), false, OnCreateNode<AnimationParameterNode>, Event.current.mousePosition );		
			menu.AddItem( new GUIContent( "ユニット制御/サブコリジョン" ), false, OnCreateNode<SubCollisionNode>, Event.current.mousePosition );		
			menu.AddItem( new GUIContent( "ユニット制御/弾生成" ), false, OnCreateNode<GenerateBulletNode>, Event.current.mousePosition );		
			menu.AddItem( new GUIContent( "ユニット制御/前方へ移動" ), false, OnCreateNode<MoveFrontNode>, Event.current.mousePosition );		
			menu.AddItem( new GUIContent( "ユニット制御/リスポーン" ), false, OnCreateNode<RespawnNode>, Event.current.mousePosition );		
		}

		protected override void OnCreateStateWindow( object userData )
		{
			// A nested window is given this class's menu, not TopNodeMenu, so the interrupt entry
			// only appears in the outermost window.
			CharacterStateWindow window = CreateNode<CharacterStateWindow>( userData );
			window.SetMenu( new NodeMenu() );
		}
	}

	/// <summary>
	/// The same menu plus an entry for InterruptNode. Its entry is added after every base and
	/// NodeMenu entry, so it comes last in its submenu.
	/// </summary>
	public class TopNodeMenu : NodeMenu
	{
		protected override void DrawMenuItem( GenericMenu menu )
		{
			base.DrawMenuItem( menu );
			menu.AddItem( new GUIContent( "システム処理/割り込み処理" ), false, OnCreateNode<InterruptNode>, Event.current.mousePosition );		
		}
	}
}
