/*
 * Holds one literal value of a selectable type for the node graph, edits it in the node's GUI and
 * turns it into script literal text. OnGUI keeps the integer value inside the chosen type's range,
 * ToString writes the typed literal, and BuildScript writes nothing, because
 * ScriptVariable.ToString puts a ConstantNodeBase's own string straight into whatever instruction
 * uses the constant.
 */
using DrateFen;
using System;
using System.Globalization;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 定数ノード
    /// </summary>
    public class ConstantNode : ConstantNodeBase
    {
        /// <summary>
        /// Int値
        /// </summary>
        public int IntValue { get; set; }

        /// <summary>
        /// Float値
        /// </summary>
        public float FloatValue { get; set; }

        /// <summary>
        /// Vector3値
        /// </summary>
        public Vector3 Vector3Value { get; set; }

        /// <summary>
        /// コンスタントノード
        /// </summary>
        public ConstantNode()
            : base()
        {
            this.Title = "定数";
            this.VariableType = VariableType.Int;
            // Adds 50 to the inherited height so the type popup and the value field fit under the
            // title.
            this.Rect = new Rect(Rect.x, Rect.y, Rect.width, Rect.height + 50);
        }

        /// <summary>
        /// GUI更新時の処理。
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            // Byte, Short and Int share IntValue, so switching the type keeps the old number and
            // the clamp below applies on the next draw; for example 300 entered as Int becomes 255
            // once Byte is chosen.
            this.VariableType = (VariableType)EditorGUILayout.EnumPopup(this.VariableType);
            switch (this.VariableType)
            {
                case VariableType.Byte:
                    this.IntValue = EditorGUILayout.IntField(this.IntValue);
                    // The clamp runs only here while the node is drawn, so a value set through the
                    // property stays as set until the node is shown.
                    if (this.IntValue > 255)
                    {
                        this.IntValue = 255;
                    }
                    else if (this.IntValue < 0)
                    {
                        this.IntValue = 0;
                    }
                    break;
                case VariableType.Short:
                    this.IntValue = EditorGUILayout.IntField(this.IntValue);
                    if (this.IntValue > short.MaxValue)
                    {
                        this.IntValue = short.MaxValue;
                    }
                    else if (this.IntValue < short.MinValue)
                    {
                        this.IntValue = short.MinValue;
                    }
                    break;
                case VariableType.Int:
                    this.IntValue = EditorGUILayout.IntField(this.IntValue);
                    break;
                case VariableType.Float:
                    this.FloatValue = EditorGUILayout.FloatField(this.FloatValue);
                    break;
                case VariableType.Vector3:
                    this.Vector3Value = EditorGUILayout.Vector3Field("", this.Vector3Value);
                    break;
            }
        }

        /// <summary>
        /// スクリプト文字列化。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            switch (this.VariableType)
            {
                case VariableType.Byte:
                    return string.Format("_b({0})", this.IntValue);
                case VariableType.Short:
                    return string.Format("_s({0})", this.IntValue);
                case VariableType.Int:
                    return string.Format("_i({0})", this.IntValue);
                case VariableType.Float:
                    // The format keeps at least one and at most seven decimals and the invariant
                    // culture forces a dot, so 2 gives _f(2.0f) and 1.25 gives _f(1.25f) whatever
                    // the editor's locale.
                    return string.Format(CultureInfo.InvariantCulture, "_f({0:0.0######}f)", this.FloatValue);
                case VariableType.Vector3:
                    return string.Format(CultureInfo.InvariantCulture, "_v3({0:0.0######}f, {1:0.0######}f, {2:0.0######}f)", this.Vector3Value.x, this.Vector3Value.y, this.Vector3Value.z);
            }
            // Reached only for a VariableType that has no case above.
            throw new NotImplementedException();
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // Nothing is added to the block; the literal appears inline wherever this constant's
            // variable is formatted.
            return true;
        }
    }
}
