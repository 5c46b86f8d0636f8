using UnityEngine;
using System.Collections.Generic;

namespace DrateFen.Tools.Editor.StageEditor {
/// <summary>
/// One stage row: its asset paths and the sight placement grid settings.
/// </summary>
public class Record {
	/// <summary>
	/// ステージ番号.
	/// </summary>
	public int stage_id    { get; set; }
	/// <summary>
	/// プレハブパス.
	/// </summary>
	public string prefab_path { get; set; }
	/// <summary>
	/// ステージ初期化スクリプトパス.
	/// </summary>
	public string script_path { get; set; }
	/// <summary>
	/// コリジョンデータパス.
	/// </summary>
	public string collision_path { get; set; }
	/// <summary>
	/// X視界配置数.
	/// </summary>
	public int sight_count_x { get; set; }
	/// <summary>
	/// Z視界配置数.
	/// </summary>
	public int sight_count_z { get; set; }
	/// <summary>
	/// 視界配置オフセット値.
	/// </summary>
	public float sight_offset { get; set; }
	/// <summary>
	/// 偶数行のオフセット値.
	/// </summary>
	public float sight_row_offset { get; set; }

	/// <summary>
	/// ユーザー定義項目.
	/// </summary>
	public Dictionary<StageUserColumn, string> userData { get; set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="Record"/> class.
	/// </summary>
	public Record() { 
		// Path strings start empty rather than null, and stage_id stays 0. Neither constructor
		// assigns userData, so it stays null until a caller sets it.
		this.prefab_path = "";
		this.script_path = "";
		this.collision_path = "";
		this.sight_count_x = 0;
		this.sight_count_z = 0;
		this.sight_offset = 0;
		this.sight_row_offset = 0;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Record"/> class.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="prefabPath">Prefab path.</param>
	/// <param name="scriptPath">Script path.</param>
	/// <param name="collisionPath">Collision path.</param>
	/// <param name="sightCountX">Sight count x.</param>
	/// <param name="sightCountY">Sight count y.</param>
	/// <param name="sightOffset">Sight offset.</param>
	/// <param name="sightRowOffset">Sight row offset.</param>
	public Record(	int id,
	              	string prefabPath,
	              	string scriptPath,
					string collisionPath,
					int sightCountX,
					int sightCountY,
					float sightOffset,
					float sightRowOffset
	) {
		this.stage_id = id;
		this.prefab_path = prefabPath;
		this.script_path = scriptPath;
		this.collision_path = collisionPath;
		this.sight_count_x = sightCountX;
		// The sightCountY argument is stored as the Z count, so callers pass the Z placement count
		// in this position.
		this.sight_count_z = sightCountY;
		this.sight_offset = sightOffset;
		this.sight_row_offset = sightRowOffset;
	}
}

/// <summary>
/// ブック情報.
/// </summary>
public class RootObject {
	public List<Record>     StageMaster { get; set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="RootObject"/> class.
	/// </summary>
    public RootObject() {
		// Starts as an empty list, so rows can be added without a null check.
		StageMaster = new List<Record>();
    }
}
}
