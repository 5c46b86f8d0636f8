using MiniJSON;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.Master
{
	// コラム設定 カスタム指定可能な設計にする
	public class EnemyUserColumn
	{
		public string Name { get; set; }
	}

	/// <summary>
	/// エネミー定義の1行分
	/// </summary>
	public class EnemyData
	{
		/// <summary>
		/// エネミーID(テーブル一意になる必要は無いらしい)
		/// </summary>
		public int enemy_id { get; set; }

		/// <summary>
		/// ユニットID
		/// </summary>
		public int unit_id { get; set; }

		/// <summary>
		/// エネミー名
		/// </summary>
		public string name { get; set; }

		public Dictionary<EnemyUserColumn, string> userData { get; private set; }

		public EnemyData ()
		{
			enemy_id = 0;
			unit_id = 0;
			name = "";
			userData = new Dictionary<EnemyUserColumn, string>();
		}

		internal EnemyData (int id) : this()
		{
			enemy_id = id;
		}

	}

}
