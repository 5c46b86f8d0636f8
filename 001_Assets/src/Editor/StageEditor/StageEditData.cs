/*
 * Owns the list of stages and the list of user columns, and keeps every stage's userData holding
 * one entry per column. Adding a stage or adding or deleting a column updates all stages at once.
 * Before saving, OnSerialize turns each stage's column-keyed values into name-keyed entries. After
 * loading, OnDeserialize matches those names back to UserColumns, so the columns must already be
 * loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.StageEditor
{
	public class StageEditData
	{
		public List<StageData> Stages
		{
			get;
			private set;
		}
		public List<StageUserColumn> UserColumns
		{
			get;
			private set;
		}

		public StageEditData()
		{
			Stages		= new List<StageData>();
			UserColumns	= new List<StageUserColumn>();
		}
		internal void AddNewStage()
		{
			// The new id is one above the current highest: ids 1 and 4 give 5, and an empty list
			// gives 1. Gaps left by removed stages are not reused.
			var maxId = 0;
			foreach( var stage in Stages )
			{
				if( maxId < stage.StageId ) { maxId = stage.StageId; }
			}
			var newStage = new StageData(maxId + 1);
			Stages.Add(newStage);
			foreach( var col in UserColumns )
			{
				// The new stage starts with an empty value for each existing column.
				newStage.userData[ col ] = "";
			}
		}
		internal StageUserColumn FindUserColumn( string key )
		{
			// Returns the first column whose Name equals key, or the list's default value when
			// none matches.
			return UserColumns.Find( (col) => { return col.Name == key; } );
		}
		/// <summary>
		/// The name is not checked against existing columns. Every existing stage gets an empty
		/// value for the new column.
		/// </summary>
		internal StageUserColumn AddUserColumn( string key )
		{
			var col = new StageUserColumn();
			col.Name = key;
			UserColumns.Add( col );
			foreach( var stage in Stages )
			{
				stage.userData[ col ] = "";
			}
			return col;
		}
		internal void DeleteUserColumn( StageUserColumn col )
		{
			UserColumns.Remove( col );
			foreach( var stage in Stages )
			{
				stage.userData.Remove( col );
			}
		}
		internal void OnDeserialize()
		{
			foreach( var stage in Stages )
			{
				foreach( DictionaryEntry pair in stage.userDataStore )
				{
					// Saved entries are keyed by name, so they are matched back to the current
					// column objects here.
					var col			= FindUserColumn( (string)pair.Key );
					stage.userData[ col ] = (string)pair.Value;
				}
			}
		}
		internal void OnSerialize()
		{
			foreach( var stage in Stages )
			{
				// Clearing first keeps repeated saves from adding duplicate entries.
				stage.userDataStore.Clear();
				foreach( var pair in stage.userData )
				{
					stage.userDataStore.Add( new DictionaryEntry( pair.Key.Name, pair.Value ) );
				}
			}
		}
	}
}
