using System;
using UnityEngine;
using UnityEditor;
using System.IO;

namespace DrateFen.Tools.Editor.NodeBase
{
	public class ArithmeticOperationNode : Node
	{
		public ArithmeticOperationType		Operation { get; set; }

		protected int[]	opNumbers = new int[(int)ArithmeticOperationType.TypeMax];
		protected string[]	opNames = new string[(int)ArithmeticOperationType.TypeMax];

		public ArithmeticOperationNode()
		{
			Title = "算術演算";
			Color = NodeColor.Green;
			Rect = new Rect(Rect.x, Rect.y, 150, 80);
			for (var	i = 0;i < (int)ArithmeticOperationType.TypeMax;i++) {
				opNumbers[i] = i;
			}
			opNames[0] = "Value ＋＝ Arg1";
			opNames[1] = "Value －＝ Arg1";
			opNames[2] = "Value ×＝ Arg1";
			opNames[3] = "Value ÷＝ Arg1";
		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			// InputPins
			{
				ConnectInputPin pin = new ConnectInputTriggerPin();
				AddInputPin(pin);
				pin = new ConnectInputPin();
				pin.Name = "Arg1";
				AddInputPin(pin);
			}

			// OutputPins
			{
				ConnectOutputPin pin = new ConnectOutputTriggerPin();
				AddOutputPin(pin);
				pin = new ConnectOutputPin();
				pin.Name = "Value";
				AddOutputPin(pin);
			}
		}

		public override	void	OnGUI()
		{
			base.OnGUI();

			Operation = (ArithmeticOperationType)EditorGUILayout.IntPopup((int)Operation, opNames, opNumbers);
		}

		public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
		{
			// 親ノードからArg1に接続されている変数を探して、スクリプト出力する
			var arg1Variables = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
			ScriptVariable	arg1Variable = null;
			if (0 < arg1Variables.Count) {
				arg1Variable = builder.FindVariable(arg1Variables[0]);
				if (!arg1Variables[0].BuildScript(builder, block)) {
					return false;
				}
			} else {
				Debug.LogErrorFormat("{0}が設定されていません。: {1}", InputPins[1].Name, Path);
				return false;
			}

			// 親ノードからValueに接続されている変数を探して、スクリプト出力する
			var valueVariables = Parent.FindConnectedNodes<VariableNodeBase>(OutputPins[1]);
			ScriptVariable	valueVariable = null;
			if (0 < valueVariables.Count) {
				valueVariable = builder.FindVariable(valueVariables[0]);
				if (!valueVariables[0].BuildScript(builder, block)) {
					return false;
				}
			} else {
				Debug.LogErrorFormat("{0}が設定されていません。: {1}", OutputPins[1].Name, Path);
				return false;
			}

			// 指定された命令を使って演算結果を出力するスクリプトを作成
			var	command = "";
			switch (Operation) {
			case ArithmeticOperationType.Add:
				command = "add";
				break;
			case ArithmeticOperationType.Sub:
				command = "sub";
				break;
			case ArithmeticOperationType.Mul:
				command = "mul";
				break;
			case ArithmeticOperationType.div:
				command = "div";
				break;
			}

			switch (arg1Variable.Type) {
			case VariableType.Byte:
				command += "b";
				break;
			case VariableType.Short:
				command += "s";
				break;
			case VariableType.Int:
				command += "i";
				break;
			case VariableType.Float:
				command += "f";
				break;
			case VariableType.Vector3:
				command += "v";
				break;
			}
			block.AddLine(string.Format("{0}({1}, {2})", command, valueVariable, arg1Variable));
			
			if( valueVariable.Scope == VariableScope.LocalMemory ){
				block.AddLine(string.Format("lmemset({0}, {1})", valueVariable.LocalName, valueVariable));
			}
		
			return BuildScriptNextNode(builder, block); // 最後に次のブロックへの遷移スクリプトを作成する
		}
	}
}
