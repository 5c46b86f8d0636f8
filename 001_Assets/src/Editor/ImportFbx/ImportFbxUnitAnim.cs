/*
 * Builds standalone .anim assets from FBX animation takes, one for each entry marked to run in a
 * FileFbxUnitAnim list. ImportFbxAnim loads that list from a text file or from caller data. For
 * each enabled row it copies the import name, frame range, loop flag and output path into static
 * fields. MakeUnitAnimImport reads those fields to set a single clip on the FBX's ModelImporter
 * and reimport it, and MakeUnitAnim then copies the reimported clip's curves into a new
 * AnimationClip asset. The static fields must be set before those two calls, and each row
 * overwrites them.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using System.IO;


// ユニットアニメインポートシステム変換プログラム
// メインプログラム
public class ImportFbxUnitAnim : ImportFbxUnit
{
    /// <summary>
    /// Shared loader used by every lookup below; it is replaced on each ImportFbxAnim call that
    /// names FileRead or Data, and any other mode leaves the one from an earlier call.
    /// </summary>
    static private FileFbxUnitAnim file_fbxUnitAnim { get; set; }

    static private void InitFbxUnitAnimDataRead()
	{
		ImportFbxUnit.Init();
		file_fbxUnitAnim = new FileFbxUnitAnim();
		file_fbxUnitAnim.ReadFbxUnitAnimInfo( "../../Editor/ImportFbx/fbx_import_anim.txt" );
	}
	
    static private void InitFbxUnitAnimDataSet( List<FileFbxUnitAnim.sData> data )
	{
		ImportFbxUnit.Init();
		file_fbxUnitAnim = new FileFbxUnitAnim();
		file_fbxUnitAnim.SetFbxUnitAnimInfo( data );
	}
	
    /// <summary>
    /// Returns null when no loader exists, when its data was not fully loaded (DataExist 0), or
    /// when no row has key no.
    /// </summary>
    static FileFbxUnitAnim.sData getFbxUnitAnim( int no )
    {
    	FileFbxUnitAnim.sData pData = null;
    	if ( file_fbxUnitAnim == null ) {
    		Debug.Log("Err getFbxUnitAnim() file");
    		return pData;
    	}
    	if ( file_fbxUnitAnim.DataExist == 0 ) {
    		Debug.Log("Err getFbxUnitAnim() no=" + no );
    		return pData;
    	}
    	
    	file_fbxUnitAnim.Data.TryGetValue(no, out pData);
    	
    	return pData;
    }

    static private string getImportPath( int no )
    {
    	FileFbxUnitAnim.sData pData = getFbxUnitAnim( no );
    	if ( pData == null ) return "";
    	
    	// A null or empty ImportFile yields "", which callers treat as no path.
    	string file = pData.ImportFile;
    	if ( file==null || file=="" ) return "";
    	
    	return ImportFbxUnit.getPath( file );
    }
    
    static private string getImportFileName( int no )
    {
    	FileFbxUnitAnim.sData pData = getFbxUnitAnim( no );
    	if ( pData == null ) return "";
    	
    	string file = pData.ImportFile;
    	if ( file==null || file=="" ) return "";
    	
    	return ImportFbxUnit.getFileName( file );
    }
    
    static private string getMakePath( int no )
    {
    	FileFbxUnitAnim.sData pData = getFbxUnitAnim( no );
    	if ( pData == null ) return "";
    	
    	string file = pData.MakeFile;
    	if ( file==null || file=="" ) return "";
    	
    	return ImportFbxUnit.getPath( file );
    }
    
    static private string getMakeFileName( int no )
    {
    	FileFbxUnitAnim.sData pData = getFbxUnitAnim( no );
    	if ( pData == null ) return "";
    	
    	string file = pData.MakeFile;
    	if ( file==null || file=="" ) return "";
    	
    	return ImportFbxUnit.getFileName( file );
    }
	
    // ユニットアニメインポート実行
    //   mode : FileRead=テキストファイルのパスから取得
    //	    Data=直接Dataからセットアップするのでデータへのパスをセットする
    //	data : Dataからセットアップする場合のデータ引き渡し用（FileReadの場合はnull)
    static public void ImportFbxAnim( ImportFbxUnit.InfoSetMode mode, List<FileFbxUnitAnim.sData> setData=null )
    {

    	Debug.Log("ユニットアニメインポート開始.....");
    	Debug.Log("変換モード=" + mode );
    	
    	FileFbxUnitAnim.sData pData = null;
    	
    	// 初期化
		if ( mode==ImportFbxUnit.InfoSetMode.FileRead ) {	// 通常のファイル読み込みによる
			InitFbxUnitAnimDataRead();
		} else if ( mode==ImportFbxUnit.InfoSetMode.Data ) {	// ファイルからでなくデータによるメモリ上による
			InitFbxUnitAnimDataSet( setData );
		}
    	
    	pData = null;
    	string file = null;
 		string path = null;
    	
    	// 関連ファイルセット
    	for ( int i=0; i<file_fbxUnitAnim.DataLen; i++ ) {
    		Debug.Log("ImportFbxAnim " + i + "/" + file_fbxUnitAnim.DataLen );
    		
    		// 更新されているか
    		pData = getFbxUnitAnim( i );
    		// Rows that are missing, or whose Run is not RunFlg.On, are skipped without touching
    		// the static fields.
    		if ( pData==null || pData.Run != (int)FileFbxUnitAnim.RunFlg.On ) {
    			continue;
    		}
    		
    		// Fbxの途中でアニメ指定をやめたい時にエラーでとまる
    		// エラーにならないように回避
    		
    		//--------------------ここから
    		
    		file = null;
    		path = getImportPath( i );
			if ( path.Equals("") ) {
			} else {
				// A path whose first character is '0' is treated like an empty one, leaving file
				// null so MakeUnitAnimImport gets no folder.
				if ( path[0].Equals('0') ) {
				} else {
					file = path;
				}
		    }
	    		
    		//-------------------------ここまで
    		
    		
    		importFbxName = getImportFileName( i );
    		// Frames are stored as given; for example, FrameStart 10 and FrameEnd 40 become a clip
    		// from frame 10.0 to 40.0 in MakeUnitAnimImport.
    		importFrameStart = pData.FrameStart;
    		importFrameEnd = pData.FrameEnd;
    		
    		makeAnimPath = getMakePath( i );
    		makeAnimName = getMakeFileName( i );
    		importLoopTime =  (pData.Loop == (int)FileFbxUnitAnim.elem_Loop.On) ? true : false ;
   			
   			// 必須値は作成しない
   			if ( makeAnimName.Equals("") ) {
   				// Without an output name no .anim path can be formed, so the row is skipped after
   				// its import fields were already set.
   				Debug.Log("Err not search animList "+importFbxName);
    			continue;
   			}
   			
    		// フォルダ内にある該当データをアニメ化する
    		MakeUnitAnimImport( file );
    		
   			// keyを閉じる
 			AssetDatabase.SaveAssets();
 			// Each row's new asset is saved and the database refreshed before the next row starts.
 			AssetDatabase.Refresh();
 			
    	}
    	
    	Debug.Log("ユニットアニメインポート終了.....");
    }
    
    //--------------------------------------
    // 個人処理
    //--------------------------------------
    
    // Fbxからanimation化
    // 一度ファイルを経由しanimation化させてから二次利用する。
    //	（再インポートしないとちゃんとanimationが獲得できない為）
    static string importFbxName = "";
    // keyファイル作成のため
    static int importFrameStart = 0;
    static int importFrameEnd = 0;
    static bool importLoopTime = false;
    // anim作成で使う
    static string makeAnimPath = "";
    static string makeAnimName = "";
    
    /// <summary>
    /// animDir may be null or empty; importFbxName must already name the FBX without its extension.
    /// </summary>
    static private void MakeUnitAnimImport( string animDir )
    {
    	string animationPath = "";
    	// インポート先のデータ
    	ModelImporter importer = null;
    	
    	if ( importFbxName == null ) {
    		Debug.LogError("Err List null");
    		return;
    	}
    	
    	// パス作成
    	string animDir_ = null;
    	if ( animDir == null || animDir.Equals("") ) {
    		animDir_ = "";
    	} else {
    		animDir_ = animDir;
    	}
    	
    	// For example, animDir "Assets/Fbx" and importFbxName "run" give "Assets/Fbx/run.fbx".
    	animationPath = animDir_ + "/" + importFbxName + ".fbx";
    	// A missing asset gives null and the row is abandoned; an importer that is not a
    	// ModelImporter makes the cast throw.
    	importer = (ModelImporter)AssetImporter.GetAtPath( animationPath );
    	if ( importer == null ) {
    		Debug.Log("Err import null " + animationPath);
    		return;
    	}
    
    	// Replaces all clip settings with one clip named "Take 001", so only the chosen frame
    	// range survives the reimport.
    	ModelImporterClipAnimation[] animations = new ModelImporterClipAnimation[1];
    	
    	animations[0] = new ModelImporterClipAnimation();
    	animations[0].name = "Take 001";
    	animations[0].firstFrame = importFrameStart * 1.0f;
    	animations[0].lastFrame = importFrameEnd * 1.0f;
    	animations[0].loopTime = importLoopTime;
    	
    	importer.clipAnimations = animations;
    	// ImportAsset applies the new clipAnimations before MakeUnitAnim loads the clip back from
    	// the FBX.
    	AssetDatabase.ImportAsset( animationPath );

    	// アニメ作成
    	MakeUnitAnim( animDir );
    	    	
    }
    
    // インポートしたアニメからアニメを作成
    static private AnimationClip MakeUnitAnim( string animDir )
    {
    	
    	string FbxDir = "";
    	string fbxPath = "";
    	
    	string animPath = "";
    	
    	AnimationClip srcClip, destClip;
    	
    	string animDir_ = null;
    	if ( animDir == null || animDir.Equals("") ) {
    		animDir_ = "";
    	} else {
    		animDir_ = animDir;
    	}
    	FbxDir = animDir_ .Equals("")? "" :animDir_  + "/";
    	
    	fbxPath = FbxDir + importFbxName + ".fbx";
    	
    	// Refreshing before the load lets the asset database reflect the reimport just done.
    	AssetDatabase.Refresh();
    	
    	// For example, makeAnimPath "Assets/Anim" and makeAnimName "run" give
    	// "Assets/Anim/run.anim"; an empty makeAnimPath gives just "run.anim".
    	animPath = (makeAnimPath .Equals("")? "" : makeAnimPath + "/") + makeAnimName + ".anim";
    	
		// Loads the first AnimationClip sub-asset of the FBX, which after the reimport is the
		// single clip set above.
		srcClip = (AnimationClip)AssetDatabase.LoadAssetAtPath( fbxPath, typeof(AnimationClip) );
    	if ( srcClip == null ) {
    		Debug.LogError("Err import null " + fbxPath);
    		return null;
    	}
    	
    	// コピー作成
		destClip = new AnimationClip();
    	// Each curve is copied with its path, type and property name into a fresh clip, along with
    	// the frame rate, so the saved .anim is a standalone asset rather than a sub-asset of the
    	// FBX.
    	var curves = AnimationUtility.GetAllCurves( srcClip, true );
    	EditorCurveBinding curveData = new EditorCurveBinding();
		for ( int i=0; i<curves.Length; i++ ) {
			curveData.path = curves[i].path;
			curveData.type = curves[i].type;
			curveData.propertyName = curves[i].propertyName;
			destClip.frameRate = srcClip.frameRate;
			AnimationUtility.SetEditorCurve( destClip, curveData, curves[i].curve );		
		}
		
    	if ( destClip == null ) {
    		Debug.LogError("Err make null " + animPath);
    		return null;
    	}	
    	
    	// フォルダが無い場合は作成
		if ( ! Directory.Exists( makeAnimPath ) ) {
			Debug.Log("make " + makeAnimPath);
			FileCalcFunc.MakeFolder( makeAnimPath );
		}
    	
		// CreateAsset writes the copy at animPath; ImportFbxAnim calls SaveAssets after this
		// returns.
		AssetDatabase.CreateAsset( destClip, animPath );
		
		return destClip;
    }
}
