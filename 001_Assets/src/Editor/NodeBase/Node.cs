/*
 * Provides the abstract base for editor graph nodes, which draw themselves as draggable GUI
 * windows with input and output pins and turn into script lines through BuildScript. A NodeHolder
 * parent supplies the pin connections. BuildScriptNextNode follows the first output pin to build
 * the connected nodes into the same ScriptBlock. Only public members without XmlIgnore are saved,
 * so after loading, OnDeserialize links the pins back to their node.
 */
using DrateFen.Tools.Editor.AIEditor;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    public abstract class Node
    {
        public enum NodeType
        {
            /// <summary>
            /// 通常ノード
            /// </summary>
            Normal,

            /// <summary>
            /// フローノード
            /// </summary>
            Flow,
        }

        /// <summary>
        /// ノードの色で新規作成したノードの色になる。
        /// </summary>
        public enum NodeColor
        {
            None,
            Blue,
            Aqua,
            Green,
            Yellow,
            Orange,
            Red,
        }

        /// <summary>
        /// Nodeの色
        /// </summary>
        [XmlIgnore]
        public NodeColor Color { get; set; }

        /// <summary>
        /// Nodeのタイプ
        /// </summary>
        [XmlIgnore]
        public NodeType Type { get; set; }

        /// <summary>
        /// ノードのタイトル
        /// </summary>
        [XmlIgnore]
        public string Title { get; set; }

        /// <summary>
        /// ノードの名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 位置情報
        /// </summary>
        public Vector2 Position
        {
            // Reads and writes the same rectangle as Rect; because Rect is internal, XmlSerializer
            // saves only the position, and sizes come from constructors.
            get => m_rect.position;
            set => m_rect.position = value;
        }

        /// <summary>
        /// ウィンドウの情報
        /// </summary>
        private Rect m_rect = new Rect();
        internal Rect Rect
        {
            get => m_rect;
            set => m_rect = value;
        }

        /// <summary>
        /// 親のノード
        /// </summary>
        [XmlIgnore]
        public NodeHolder Parent { get; set; }

        /// <summary>
        /// ウインドウのID
        /// </summary>
        internal int ID { get; set; }

        /// <summary>
        /// Nodeが破棄されているか
        /// </summary>
        internal bool Closed { get; private set; }

        /// <summary>
        /// 入力ポイントリスト
        /// </summary>
        [XmlArrayItem(typeof(ConnectInputPin))]
        [XmlArrayItem(typeof(ConnectInputTriggerPin))]
        public List<ConnectInputPin> InputPins { get; private set; }

        /// <summary>
        /// 出力ポイントリスト
        /// </summary>
        [XmlArrayItem(typeof(ConnectOutputPin))]
        [XmlArrayItem(typeof(ConnectOutputTriggerPin))]
        public List<ConnectOutputPin> OutputPins { get; private set; }

        /// <summary>
        /// UI上のパスの取得
        /// </summary>
        [XmlIgnore]
        public string Path
        {
            get
            {
                // Prefixes each ancestor's title. For example, a node titled Move under a holder
                // Action0 under Root yields Root/Action0/Move.
                string result = Title;
                for (NodeHolder parent = Parent; parent != null; parent = parent.Parent)
                {
                    result = $"{parent.Title}/{result}";
                }
                return result;
            }
        }

        public Node()
        {
            // New nodes default to the Flow type, so DrawWindow uses the colored flow style unless
            // a subclass sets Normal.
            Type = NodeType.Flow;
            Rect = new Rect(20.0f, 40.0f, 120.0f, 40.0f);
            InputPins = new List<ConnectInputPin>();
            OutputPins = new List<ConnectOutputPin>();
            Name = "";
        }

        /// <summary>
        /// スクリプトの作成
        /// </summary>
        /// <param name="builder">スクリプトビルド情報</param>
        /// <returns>false = スクリプト出力失敗</returns>
        public abstract bool BuildScript(ScriptBuilder builder, ScriptBlock block);

        /// <summary>
        /// スクリプトの作成
        /// </summary>
        /// <param name="builder">スクリプトビルド情報</param>
        /// <returns>false = スクリプト出力失敗</returns>
        protected bool BuildScriptNextNode(ScriptBuilder builder, ScriptBlock block)
        {
            // EventのNodeがExecの先にあることはありえないので、loop扱い
            if (!block.CheckNode(this))
            {
                // A false result from CheckNode is logged with this node's path and ends the
                // build.
                Debug.LogErrorFormat("無限ループしています。: {0}", Path);
                return false;
            }

            // 出力先が存在するか
            if (Parent != null)
            {
                // 出力先のNodeを探す。
                List<Node> nodes = Parent.FindConnectedNodes<Node>(OutputPins[0]);
                // Every node wired to the first output pin is built into the same block in list
                // order, stopping at the first failure; this needs at least one output pin
                // whenever Parent is set.
                foreach (Node node in nodes)
                {
                    if (!node.BuildScript(builder, block))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void OnInitialize()
        {
        }

        /// <summary>
        /// シリアライズ開始時のイベント
        /// </summary>
        public virtual void OnSerialize()
        {
        }

        /// <summary>
        /// デシリアライズ後のイベント
        /// </summary>
        public virtual void OnDeserialize()
        {
            // Pins loaded from XML are pointed back at this node, as AddInputPin and AddOutputPin
            // do for new pins.
            foreach (ConnectInputPin pin in InputPins)
            {
                pin.Parent = this;
            }
            foreach (ConnectOutputPin pin in OutputPins)
            {
                pin.Parent = this;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public virtual void Update()
        {
        }

        /// <summary>
        /// UI計算
        /// </summary>
        public virtual void OnGUI()
        {
            // 終了ボタン
            Rect closeRect = new Rect(Rect.width - 22.0f, 2.0f, 20.0f, 14.0f);
            // The close button only flags the node; DrawWindow then skips drawing it.
            if (GUI.Button(closeRect, "x"))
            {
                Closed = true;
            }

            // 入力ピンの描画
            for (int loop = 0; loop < InputPins.Count; ++loop)
            {
                // Pins stack upward from the bottom edge in 16-pixel steps; with a height of 100,
                // pin 0 sits at y 82 and pin 1 at y 66.
                InputPins[loop].Rect = new Rect(2.0f, Rect.height - 2.0f - 16 * (loop + 1), Rect.width, Rect.height);
                InputPins[loop].OnGUI();
            }

            // 出力ピンの描画
            for (int loop = 0; loop < OutputPins.Count; ++loop)
            {
                // Output pins use the same rows but sit at the right edge, at the width minus 2.
                OutputPins[loop].Rect = new Rect(Rect.width - 2.0f, Rect.height - 2.0f - 16 * (loop + 1), Rect.width, Rect.height);
                OutputPins[loop].OnGUI();
            }
        }

        /// <summary>
        /// ウィンドウの描画
        /// </summary>
        public virtual void DrawWindow()
        {
            if( Closed )
            {
                return;
            }
            // Normal nodes use the default window style; others use a style named from the color's
            // enum value, so Green gives flow node 3. GUI.Window returns the dragged rectangle,
            // which is stored back into Rect.
            if ( Type == NodeType.Normal )
            {
                Rect = GUI.Window( ID, Rect, WindowCallback, Title );
            }
            else
            {
                Rect = GUI.Window(ID, Rect, WindowCallback, Title, "flow node "+((int)Color).ToString());
            }
        }

        private void WindowCallback(int id)
        {
            OnGUI();
            // Called after OnGUI so the node's own controls receive clicks before the rest of the
            // window acts as a drag handle.
            GUI.DragWindow();
        }


        /// <summary>
        /// 出力ピンの追加
        /// </summary>
        public void AddOutputPin(ConnectOutputPin pin)
        {
            // Trigger pins are kept ahead of ordinary pins. Adding a trigger T to [A] gives [T,
            // A]; on an empty or all-trigger list it is appended.
            pin.Parent = this;
            if (pin is ConnectOutputTriggerPin)
            {
                int index = OutputPins.FindIndex((ConnectOutputPin p) => { return !(p is ConnectOutputTriggerPin); });
                if (index >= 0)
                {
                    OutputPins.Insert(index, pin);
                    return;
                }
            }
            OutputPins.Add(pin);
        }

        /// <summary>
        /// 入力ピンの追加
        /// </summary>
        public void AddInputPin(ConnectInputPin pin)
        {
            // Same ordering as AddOutputPin, so a trigger pin added after ordinary pins is
            // inserted before the first ordinary one.
            pin.Parent = this;
            if (pin is ConnectInputTriggerPin)
            {
                int index = InputPins.FindIndex((ConnectInputPin p) => { return !(p is ConnectInputTriggerPin); });
                if (index >= 0)
                {
                    InputPins.Insert(index, pin);
                    return;
                }
            }
            InputPins.Add(pin);
        }

        /// <summary>
        /// ピンが含まれているか
        /// </summary>
        public bool ContainsPin(ConnectPin pin)
        {
            // A null pin is never contained; otherwise the pin is compared with == against both
            // lists.
            if (pin == null) { return false; }
            foreach (ConnectInputPin input in InputPins)
            {
                if (input == pin)
                {
                    return true;
                }
            }
            foreach (ConnectOutputPin output in OutputPins)
            {
                if (output == pin)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 入力Pinの検索
        /// </summary>
        public ConnectInputPin FindInputPin( Guid guid )
        {
            // Linear search by Guid that returns null when no input pin matches.
            foreach ( ConnectInputPin pin in InputPins )
            {
                if ( pin.Guid == guid )
                {
                    return pin;
                }
            }
            return null;
        }

        /// <summary>
        /// 出力Pinの検索
        /// </summary>
        public ConnectOutputPin FindOutputPin( Guid guid )
        {
            // Same search over the output pins, returning null when none matches.
            foreach( ConnectOutputPin pin in OutputPins )
            {
                if( pin.Guid == guid )
                {
                    return pin;
                }
            }
            return null;
        }
    }
}
