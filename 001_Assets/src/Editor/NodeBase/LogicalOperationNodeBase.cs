/*
 * Shared base for nodes that combine two arguments with a LogicalOperation: it sets flow type,
 * colour and height, adds Arg1 and Arg2 input pins, and shows a popup of the operations for the
 * user to choose from.
 */
using DrateFen;
using System;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 論理演算ノード基礎クラス
    /// </summary>
    public abstract class LogicalOperationNodeBase : Node
    {
        /// <summary>
        /// オペレーション
        /// </summary>
        public LogicalOperation Operation { get; set; }

        /// <summary>
        /// オペレーションプルダウン表示データ数値
        /// </summary>
        protected int[] opNumbers = new int[(int)LogicalOperation.TypeMax];

        /// <summary>
        /// オペレーションプルダウン表示データ名
        /// </summary>
        protected string[] opNames = new string[(int)LogicalOperation.TypeMax];

        /// <summary>
        /// 論理演算ノード基礎クラス
        /// </summary>
        public LogicalOperationNodeBase() : base()
        {
            this.Type = NodeType.Flow;
            this.Color = NodeColor.Green;
            this.Rect = new Rect(Rect.x, Rect.y, Rect.width, 80);
            // Popup values are simply 0 to TypeMax - 1, so the chosen value casts straight back to
            // LogicalOperation.
            for (int i = 0; i < (int)LogicalOperation.TypeMax; i++)
            {
                this.opNumbers[i] = i;
            }
            // Labels are written for indices 0 to 8, so TypeMax must be at least 9 for these
            // writes to stay in range, and each label must sit at the index of the enum value it
            // describes.
            this.opNames[0] = "Arg1 == Arg2";
            this.opNames[1] = "Arg1 != Arg2";
            this.opNames[2] = "Arg1 > Arg2";
            this.opNames[3] = "Arg1 >= Arg2";
            this.opNames[4] = "Arg1 < Arg2";
            this.opNames[5] = "Arg1 <= Arg2";
            this.opNames[6] = "Arg1 and Arg2";
            this.opNames[7] = "Arg1 or Arg2";
            this.opNames[8] = "Arg1 xor Arg2";
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            // These become the first input pins of a derived node that calls this method before
            // adding its own pins.
            ConnectInputPin pin = new ConnectInputPin();
            pin.Name = "Arg1";
            AddInputPin(pin);
            pin = new ConnectInputPin();
            pin.Name = "Arg2";
            AddInputPin(pin);
        }

        /// <summary>
        /// GUI更新時の処理。
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            // IntPopup shows opNames and returns the opNumbers entry at the same index.
            this.Operation = (LogicalOperation)EditorGUILayout.IntPopup((int)this.Operation, this.opNames,this.opNumbers);
        }
    }
}
