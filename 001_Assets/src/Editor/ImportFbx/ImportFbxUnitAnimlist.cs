using UnityEngine;
using UnityEditor;
using UnityEditor.Animations;
using System.Collections.Generic;
using System.IO;


// ユニットアニメインポートシステム変換プログラム
// メインプログラム
public class ImportFbxUnitAnimlist : ImportFbxUnit
{
    // anim list ファイル処理---------------
    
    // anim作成で使う
    static string makeAnimatorPath = "";
    static string makeAnimatorFile = "";
    /// <summary>
    /// Set per row by ImportFbxAnimlist before MakeUnitDataAnimator, which reads these instead of
    /// parameters.
    /// </summary>
    static List<FileFbxUnitAnimlist.sData.sAnimationInfo> animationInfo = null;
    
    static private FileFbxUnitAnimlist file_fbxUnitAnimlist { get; set; }
    
    // fbx_import_unit_animlist.txtをもとに情報セットアップ
    static private void InitFbxUnitAnimlistDataRead()
	{
        // ありえない値で初期化
        ImportFbxUnit.Init();
        file_fbxUnitAnimlist = new FileFbxUnitAnimlist();
        // The result is ignored. A failed read leaves DataLen at 0, and a parse failure makes
        // every row return null.
        file_fbxUnitAnimlist.ReadFbxUnitAnimlistInfo( "Project/Tools/MakeUnitData/fbx_import_unit_animlist.txt" );
    }
    // データからセットアップする場合
    static private void InitFbxUnitAnimlistDataSet( List<FileFbxUnitAnimlist.sData> data )
	{
        // ありえない値で初期化
        ImportFbxUnit.Init();
        file_fbxUnitAnimlist = new FileFbxUnitAnimlist();
        file_fbxUnitAnimlist.SetFbxUnitAnimlistInfo(data);
	}

    static FileFbxUnitAnimlist.sData getFbxUnitAnimlist( int no )
    {
        FileFbxUnitAnimlist.sData pData = null;
        if ( file_fbxUnitAnimlist == null ) {
            Debug.Log("Err getFbxUnitAnimlist() file");
            return pData;
        }
        if (file_fbxUnitAnimlist.DataExist == 0)
        {
            Debug.Log("Err getFbxUnitAnimlist() no=" + no);
            return pData;
        }
        file_fbxUnitAnimlist.Data.TryGetValue(no, out pData);
        if (pData == null)
        {
            Debug.Log("Err getFbxUnitAnimlist() Data null=" + no);
        }
    	
    	return pData;
    }

    static private string getMakeAnimatorPath( int no )
    {
    	FileFbxUnitAnimlist.sData pData = getFbxUnitAnimlist( no );
    	if ( pData == null ) return "";
    	
    	string file = pData.MakeAnimatorFile;
    	if ( file==null || file=="" ) return "";
    	
    	return ImportFbxUnit.getPath( file );
    }
    static private string getMakeAnimatorFileName( int no )
    {
    	FileFbxUnitAnimlist.sData pData = getFbxUnitAnimlist( no );
    	if ( pData == null ) return "";
    	
    	string file = pData.MakeAnimatorFile;
    	if ( file==null || file=="" ) return "";
        return ImportFbxUnit.getFileName( file );
    }

    // AnimationController作成
    //   ※Animation.legacyのチェックが入ったｵﾌﾞｼﾞｪｸﾄからAnimationControllerにAnimation.legacy
    //     のチェックが入っていると
    //    "Applying default animator controller to a GameObject - NOT SUPPORTED !" 
    //   と出ます。
    //   あえてAnimation.legacyチェックが入ると下のエラーがでる
    // ApplicationException: The Function assumes that the current Unity selection is
    // a folder (single click) or a .controller file (double click)
    //   ※AnimationControllerを新規作成する場合、stateMachineのデータしか必要最低でも入れないと
    //     なぜか表示されないので今回は新規作成時は何も入れない。
    static private void StartUpAnimator()
    {
    	
   		// フォルダが無い場合は作成
		if ( ! Directory.Exists( makeAnimatorPath ) ) {
			FileCalcFunc.MakeFolder( makeAnimatorPath );
		}
		
		// 初期化がめんどうなんで同じファイルがあったら削除して再構築する
		// →animation指定が思うとおりいかない場合再度初期化してみる
		// 作成する前にfile名がなければ新規作成
		string sourceDataPath = Application.dataPath+"/../"+makeAnimatorFile+".controller";
		if ( ! System.IO.File.Exists ( sourceDataPath ) ) {
			Debug.Log("no");
			// 新規作成 ただし、最初のアニメが新規レイヤーに入ってしまう仕様なので
			//          今はOの位置に入れる
			AnimatorController.CreateAnimatorControllerAtPath ( makeAnimatorFile+".controller" );
			AssetDatabase.SaveAssets();
			AssetDatabase.Refresh();
			
		} else {
			// あるならデータ中の値...レイヤーを減らす
			AnimatorController controller = null;
			controller = (AnimatorController)AssetDatabase.LoadAssetAtPath( makeAnimatorFile+".controller", typeof(AnimatorController) );
			int i;

			// Removed from the last index down, so the indices of the remaining layers do not
			// shift during the loop.
			int n = controller.layers.Length;
			if ( n != 0 ) {
				for ( i=(n-1); i >=0; i-- ) {
					controller.RemoveLayer( i );
				}
			}
	    	// Leaves an existing controller with a single empty "Base Layer", discarding its
	    	// earlier states.
	    	controller.AddLayer ( "Base Layer" );
    	}

    }
    
    // フォルダ内にあるアニメをAnimationControllerに登録する
    static private void MakeUnitDataAnimator()
    {
    	int animLen = 0;
    	string animFbxFile = "";
    	string state = "";
    	
   		// フォルダが無い場合は作成
		if ( ! Directory.Exists( makeAnimatorPath ) ) {
			FileCalcFunc.MakeFolder( makeAnimatorPath );
		}
		
		
		Debug.Log("con=" + makeAnimatorFile +".controller" );

		
		AnimationClip clip;
		AnimatorController controller = null;
		if ( animationInfo == null || animationInfo.Count <= 0 ) {
			Debug.LogError("Err Animation Info Len" );
			return;
		}
		// Only the first entry's Setting decides. 0 deletes the controller so StartUpAnimator
		// creates it anew; any other value keeps it, and StartUpAnimator strips its layers.
		Debug.Log("setting=" + animationInfo[0].Setting );
		// 初期化
		if ( animationInfo[0].Setting == 0 && AssetDatabase.FindAssets( makeAnimatorFile+".controller" ) != null ) {
			Debug.LogError("delete ="+makeAnimatorFile+".controller" );
			AssetDatabase.DeleteAsset( makeAnimatorFile+".controller" );
			
			AssetDatabase.SaveAssets();
			AssetDatabase.Refresh();
		}
		
		
 		StartUpAnimator();

		// anim作成
		controller = (AnimatorController)AssetDatabase.LoadAssetAtPath( makeAnimatorFile+".controller", typeof(AnimatorController) );
		if ( controller == null ) {
			Debug.LogError("Err not con");
			return;
		}
		
		
		
		
		
        animLen = animationInfo.Count;
        
        int no = 0;
		for ( int i=0; i<animLen; i++ )
		{
			
			FileFbxUnitAnimlist.sData.sAnimationInfo pAnimationInfo = animationInfo[i];

			// File is a project-relative path without extension; ".anim" matches what
			// ImportFbxUnitAnim writes.
			animFbxFile = pAnimationInfo.File + ".anim";
			state = pAnimationInfo.State;

			Debug.Log("anim=" + state + ":" + animFbxFile);

			clip = (AnimationClip)AssetDatabase.LoadAssetAtPath( animFbxFile, typeof(AnimationClip) );
 			// A missing clip is logged and skipped; the remaining entries are still added.
 			if ( clip == null ) {
				Debug.LogError("Err import null " + animFbxFile + " " + i);
	    		continue;
   			}			
			// Clips always go to layer 0; the fallback also gives 0 when the controller has no
			// layers.
			no = 0;
			if ( controller.layers.Length <= no ) {
				// なかったら一番最後に入れる
				no = controller.layers.Length<=0 ? 0 : controller.layers.Length-1;
			}
    		CAnimator.AddAnimationClipToClip( controller, no, state, clip );

		}
    }
    




    //--------------------------------------
    
    // ユニットデータアニメセット（新しい仕様）
    //   mode : FileRead=テキストファイルのパスから取得
    //	    Data=直接Dataからセットアップするのでデータへのパスをセットする
    //	data : Dataからセットアップする場合のデータ引き渡し用（FileReadの場合はnull)
	static public void ImportFbxAnimlist( ImportFbxUnit.InfoSetMode mode, List<FileFbxUnitAnimlist.sData> setData=null )
	{
    	Debug.Log("ユニットデータ生成開始.....");
    	Debug.Log("変換モード=" + mode );
    	
    	FileFbxUnitAnimlist.sData pData = null;
    	
		// 初期化
		if ( mode==ImportFbxUnit.InfoSetMode.FileRead ) {	// 通常のファイル読み込みによる
			InitFbxUnitAnimlistDataRead();
		} else if ( mode==ImportFbxUnit.InfoSetMode.Data ) {	// ファイルからでなくデータによるメモリ上による
			InitFbxUnitAnimlistDataSet( setData );
		}

    	// 関連ファイルセット
    	for ( int i=0; i<file_fbxUnitAnimlist.DataLen; i++ ) {
            Debug.Log("----------------------------------");
    		Debug.Log("ImportFbxAnimlist " + i + "/" + file_fbxUnitAnimlist.DataLen );

    		// 更新されているか
    		pData = getFbxUnitAnimlist( i );
    		// Uses FileFbxUnitAnim.RunFlg, so here too only Run == 1 is processed.
    		if ( pData==null || pData.Run != (int)FileFbxUnitAnim.RunFlg.On ) {
				continue;
    		}
    	
    		// 作成場所のパスセット
            makeAnimatorPath = getMakeAnimatorPath(i);
            // The full value, directory included, names the controller; makeAnimatorPath is only
            // its directory and is used just for folder creation.
            makeAnimatorFile = pData.MakeAnimatorFile;
    		
    		animationInfo = pData.AnimationInfo;

			// フォルダ内にある該当アニメをAnimatorControllerにて実行する
    		MakeUnitDataAnimator();
    		
   			// keyを閉じる
 			AssetDatabase.SaveAssets();
 			AssetDatabase.Refresh();
    	}
    
    	Debug.Log("ユニットデータ生成終了.....");
    }
    
    // テキストファイル読み込みによるユニットデータ生成実行
    static private void CallImportFbxAnimlist()
    {
   		ImportFbxAnimlist( ImportFbxUnit.InfoSetMode.FileRead );
    }
}
