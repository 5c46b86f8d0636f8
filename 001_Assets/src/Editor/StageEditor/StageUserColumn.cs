using System;
using System.Xml.Serialization;
using UnityEngine;

namespace DrateFen.Tools.Editor.StageEditor
{
	/// <summary>
	/// ユーザーデータ定義クラス
	/// </summary>
	[Serializable]
	public class StageUserColumn
	{
		/// <summary>
		/// 列名
		/// </summary>
		public string Name { get; set; }
	}
}
