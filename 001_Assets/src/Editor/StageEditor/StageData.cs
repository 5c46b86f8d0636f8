/*
 * Holds one stage's editor settings: asset paths, id, sight grid counts and offsets, and per-stage
 * values for user-defined columns. User values exist in two forms: userData, keyed by column
 * objects, which the editor edits, and userDataStore, a flat list of name/value entries for
 * saving. StageEditData converts between the two forms before saving and after loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.StageEditor
{
	public class StageData
	{
		public string PrefabPath
		{
			get;
			set;
		}
		public string ScriptBinPath
		{
			get;
			set;
		}
		public string ScriptPath
		{
			get;
			set;
		}
		public string CollisionPath
		{
			get;
			set;
		}
		public int StageId
		{
			get;
			set;
		}
		public int SightCountX
		{
			get;
			set;
		}
		public int SightCountZ
		{
			get;
			set;
		}
		public float SightOffset
		{
			get;
			set;
		}
		public float SightRowOffset
		{
			get;
			set;
		}
		/// <summary>
		/// Saved form of the user values, each entry keyed by the column's Name string.
		/// StageEditData.OnSerialize rebuilds it and OnDeserialize reads it.
		/// </summary>
		public List<DictionaryEntry> userDataStore
		{
			get;
			private set;
		}
		/// <summary>
		/// Keyed by the StageUserColumn instances held in StageEditData.UserColumns, so a lookup
		/// needs that same column object.
		/// </summary>
		internal Dictionary<StageUserColumn, string> userData
		{
			get;
			private set;
		}
		public StageData()
		{
			PrefabPath		= "";
			ScriptBinPath	= "";
			ScriptPath		= "";
			CollisionPath	= "";
			StageId			= 0;
			SightCountX		= 0;
			SightCountZ		= 0;
			SightOffset		= 0;
			SightRowOffset	= 0;
			userDataStore	= new List<DictionaryEntry>();
			userData		= new Dictionary<StageUserColumn, string>();

		}
		internal StageData( int id ) : this()
		{
			StageId = id;
		}
		internal StageData( StageData other ) : this()
		{
			CopyFrom(other);

		}
		/// <summary>
		/// User values are copied with the same column keys, so the copy stays tied to the same
		/// column set; userDataStore is not copied.
		/// </summary>
		internal void CopyFrom( StageData other )
		{
			PrefabPath		= other.PrefabPath;
			ScriptBinPath	= other.ScriptBinPath;
			ScriptPath		= other.ScriptPath;
			CollisionPath	= other.CollisionPath;
			StageId			= other.StageId;
			SightCountX		= other.SightCountX;
			SightCountZ		= other.SightCountZ;
			SightOffset		= other.SightOffset;
			SightRowOffset	= other.SightRowOffset;
			// Clearing first drops any column the source stage lacks, so the copy ends with
			// exactly the source's entries.
			userData.Clear();
			foreach( var pair in other.userData )
			{
				userData[ pair.Key ] = pair.Value;
			}
		}
	}
}
