/*
 * A named list of script lines that also records which nodes have been written into it, so a node
 * reached twice can be detected and emitted only once per block.
 */
using DrateFen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// スクリプトブロック
    /// </summary>
    public class ScriptBlock
    {
        /// <summary>
        /// スクリプトの名前
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// スクリプトの行
        /// </summary>
        public List<string> Lines { get; private set; }

        /// <summary>
        /// 書き出し済みのノード
        /// </summary>
        public List<Node> Nodes { get; private set; }

        /// <summary>
        /// ブロックの末尾命令（jmp、retj等）が挿入されたかどうか
        /// </summary>
        public bool IsTerminated { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name"></param>
        public ScriptBlock(string name)
        {
            this.Name = name;
            this.Lines = new List<string>();
            this.Nodes = new List<Node>();
        }

        /// <summary>
        /// 行の追加。
        /// </summary>
        /// <param name="line"></param>
        public void AddLine(string line)
        {
            this.Lines.Add(line);
        }

        /// <summary>
        /// Returns true and records the node the first time it is seen in this block, and false on
        /// every later call; List.Contains compares with Node's Equals.
        /// </summary>
        internal bool CheckNode(Node node)
        {
            if (this.Nodes.Contains(node))
            {
                return false;
            }
            this.Nodes.Add(node);
            return true;
        }
    }
}
