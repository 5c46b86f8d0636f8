/*
 * Adds the character-editor items (wait, master lookups, unit operations and influence get/set) to
 * the base node menu. Each entry creates its node type through OnCreateNode at the point where the
 * context click happened. The AI menus derive from this class and add their own items after these.
 */
namespace DrateFen.Tools.Editor.CharacterEditorBase
{
    using UnityEditor;
    using UnityEngine;

    public class NodeMenu : NodeBase.NodeBaseMenu
    {
        protected override void DrawMenuItem(GenericMenu menu)
        {
            // Calling the base first places the shared system and variable items ahead of these.
            // The submenu prefix before each slash groups entries with matching prefixes,
            // including those added by the base.
            base.DrawMenuItem(menu);

            {
                // The mouse position is passed as userData. The callback runs later, after the
                // menu closes, and CreateNode casts it back to Vector2 to place the new node where
                // the click happened.
                menu.AddItem(new GUIContent("システム処理/待機"), false, this.OnCreateNode<WaitNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("マスター/ステージマスター取得"), false, this.OnCreateNode<GetStageMasterNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("マスター/ユニットマスター取得"), false, this.OnCreateNode<GetUnitMasterNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("マスター/プレイヤーマスター取得"), false, this.OnCreateNode<GetPlayerMasterNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("マスター/エネミーマスター取得"), false, this.OnCreateNode<GetEnemyMasterNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("マスター/バレットマスター取得"), false, this.OnCreateNode<GetBulletMasterNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("マスター/イベントマスター取得"), false, this.OnCreateNode<GetEventMasterNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/ユニット座標取得"), false, this.OnCreateNode<GetUnitPositionNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/ユニットパラメータ取得"), false, this.OnCreateNode<GetUnitParameterNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/イベントメッセージ送信"), false, this.OnCreateNode<SendUnitMessageNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/乱数取得"), false, this.OnCreateNode<GetRandNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/ユニットバフ効果設定"), false, this.OnCreateNode<SetUnitBuffStatusNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/ユニット生成"), false, this.OnCreateNode<UnitCreateNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/ユニット削除"), false, this.OnCreateNode<UnitDeleteNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/勢力設定"), false, this.OnCreateNode<NodeBase.SetInflluenceNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("共通処理/勢力取得"), false, this.OnCreateNode<NodeBase.GetInflluenceNode>, Event.current.mousePosition);
            }
        }
    }
}
