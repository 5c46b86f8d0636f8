using DrateFen;
using System;
using System.Xml.Serialization;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// スクリプト用のコマンド変数
    /// </summary>
    public class ScriptVariable
    {
        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// ローカルメモリ上の名前
        /// </summary>
        public string LocalName { get; set; }

        /// <summary>
        /// 可視範囲
        /// </summary>
        public VariableScope Scope { get; set; }

        /// <summary>
        /// 型
        /// </summary>
        public VariableType Type { get; set; }

        /// <summary>
        /// 共通データかどうか
        /// </summary>
        public bool IsCommonData { get; set; }

        /// <summary>
        /// レジスタ番号
        /// </summary>
        [XmlIgnore]
        public int RegisterNumber { get; set; }

        /// <summary>
        /// 変数を表すノード
        /// </summary>
        [XmlIgnore]
        public VariableNodeBase Node { get; set; }

        /// <summary>
        /// スクリプト用文字列に変換。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Constants print as their node's own string and so are inlined into script lines.
            // Everything else prints as r(Name), e.g. "hp" gives r(hp). RegisterNumber and Node
            // are not saved to XML and stay at their defaults after loading.
            if (this.Node is ConstantNodeBase)
            {
                return string.Format("{0}", this.Node);
            }
            return string.Format("r({0})", this.Name);
        }
    }

}
