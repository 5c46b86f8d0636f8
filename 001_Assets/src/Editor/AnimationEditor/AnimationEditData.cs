/*
 * The editor-side model for the animation editor. AnimationEditState extends AnimationState with
 * the FBX asset and clip it came from, and AnimationEditData holds the state list and the FBX base
 * folder. Load reads an AnimationData component from a prefab and wraps each stored state. Save
 * writes the list back into that component, sorted by ID. ChangeFbxModel derives AnimationName,
 * Clip and EndFrame from an FBX asset.
 */
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;
using DrateFen.Tools.Scripts.Animation;
using System;

namespace DrateFen.Tools.Editor.AnimationEditor
{
    /// <summary>
    /// アニメーションのステート
    /// </summary>
    [Serializable]
    public class AnimationEditState : AnimationState
    {
        /// <summary>
        /// Fbxのモデルデータ
        /// </summary>
        internal GameObject FbxModel { get; private set; }

        /// <summary>
        /// アニメーションクリップ
        /// </summary>
        internal AnimationClip Clip { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AnimationEditState()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fbxPath"></param>
        public AnimationEditState(int id, string fbxPath) : base(id)
        {
            FbxModel = AssetDatabase.LoadAssetAtPath(fbxPath, typeof(GameObject)) as GameObject;
            ChangeFbxModel(FbxModel);
       }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="state"></param>
        /// <param name="fbxBasePath"></param>
        public AnimationEditState(AnimationState state,string fbxBasePath) : base(state)
        {
            // Rebuilds the FBX path from the base folder and the stored name. For example,
            // "Assets/Fbx" and "run" give "Assets/Fbx/run.fbx".
            string fbx_file = fbxBasePath + "/" + state.AnimationName + ".fbx";
            var fbx_model = AssetDatabase.LoadAssetAtPath(fbx_file, typeof(GameObject)) as GameObject;
            if(fbx_model)
            {
                ChangeFbxModel(fbx_model);
                // ChangeFbxModel resets EndFrame to the clip length, so the saved value is put
                // back. If the FBX is missing, FbxModel and Clip stay null.
                EndFrame = state.EndFrame;
            }
        }

        /// <summary>
        /// Fbxモデルの切り替え
        /// </summary>
        /// <param name="obj"></param>
        internal void ChangeFbxModel(GameObject obj)
        {
            var path = AssetDatabase.GetAssetPath(obj);
            // The name is the file name without its extension; the load constructor and the export
            // both rebuild paths from it.
            AnimationName = Path.GetFileNameWithoutExtension(path);
            FbxModel = obj;
            // Loading by AnimationClip type returns the first clip found at the FBX path, or null.
            Clip = AssetDatabase.LoadAssetAtPath(path, typeof(AnimationClip)) as AnimationClip;
            if(Clip)
            {
                // The frame count is truncated; for example, 30 fps and 1.5 s give 45.
                EndFrame = (int)(Clip.frameRate * Clip.length);
            }else
            {
                // With no clip the end frame falls back to 1.
                EndFrame = 1;
            }
        }
    }

    /// <summary>
    /// アニメエディターのデータ
    /// </summary>
    [Serializable]
    public class AnimationEditData
    {
        /// <summary>
        /// アニメーションリスト
        /// </summary>
        public List<AnimationEditState> States { get; set; } = null;

        /// <summary>
        /// Fbxファイルのベースパス
        /// </summary>
        public string FbxBasePath { get; set; } = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fbxBasePath"></param>
        public AnimationEditData(string fbxBasePath)
        {
            States = new List<AnimationEditState>();
            FbxBasePath = fbxBasePath;
        }

        /// <summary>
        /// ステートを追加
        /// </summary>
        /// <param name="fbxPath"></param>
        internal void AddState(string fbxPath)
        {
            // A new ID is the largest existing ID plus 1. For example, IDs 1, 4 and 2 give 5, an
            // empty list gives 1, and gaps are not reused.
            int max_id = 0;

            foreach(var state in States)
            {
                if(state.ID > max_id)
                {
                    max_id = state.ID;
                }
            }

            var add_state = new AnimationEditState(max_id + 1, fbxPath);
            States.Add(add_state);
        }

        /// <summary>
        /// セーブ
        /// </summary>
        /// <param name="filename"></param>
        internal void Save(string filename)
        {
            var prefab_obj = AssetDatabase.LoadMainAssetAtPath(filename) as GameObject;
            if(prefab_obj)
            {
                AnimationData ad = prefab_obj.GetComponent<AnimationData>();
                if(ad == null)
                {
                    // The component is added if the prefab lacks it, so a freshly created prefab
                    // can be saved.
                    ad = prefab_obj.AddComponent<AnimationData>();
                }

                if(ad!=null)
                {
                    // Clearing first makes the component hold exactly the current list, without
                    // entries left over from an earlier save.
                    ad.Clear();
                    ad.FbxBasePath = FbxBasePath;

                    // Sorts by ascending ID. This reorders the editor's own list too, which
                    // changes the table order and the export order.
                    States.Sort((AnimationEditState rhs, AnimationEditState lhs) => {
                        return rhs.ID - lhs.ID;
                    });

                    foreach(var state in States)
                    {
                        // Each state is stored as a plain AnimationState, so the editor-only
                        // FbxModel and Clip are left out.
                        var add_state = new AnimationState(state);
                        ad.AddState(add_state);
                    }
                }
            }
            // SetDirty flags the prefab so the following SaveAssets writes the change.
            EditorUtility.SetDirty(prefab_obj);
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="editFileName"></param>
        internal void Load(string editFileName)
        {
            // Load appends to States without clearing it, so it expects a freshly built instance.
            var prefab_obj = AssetDatabase.LoadAssetAtPath(editFileName,typeof(GameObject)) as GameObject;
            if(prefab_obj)
            {
                AnimationData ad = prefab_obj.GetComponent<AnimationData>();
                if(ad)
                {
                    FbxBasePath = ad.FbxBasePath;
                    foreach(var state in ad.States)
                    {
                        // Each stored state is wrapped using the prefab's own base folder to find
                        // its FBX again.
                        var add_state = new AnimationEditState(state, ad.FbxBasePath);
                        States.Add(add_state);
                    }
                }
            }
        }
    }
}
