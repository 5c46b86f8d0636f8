/*
 * An editor window with one object field. Choosing a different GameObject stores it and calls
 * ListupAnimClip, which fetches its Animator. In play mode the window keeps one live instance of
 * the selection. When the selection changes or the instance is gone, it destroys the old instance
 * and instantiates a new one.
 */
using System;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.AnimationEditor
{
    /// <summary>
    /// アニメーションデバッグウィンドウ
    /// </summary>
    class AnimationDebugWindow : EditorWindow, IDisposable
    {
        /// <summary>
        /// 開く
        /// </summary>
        public static void Open()
        {
            GetWindow(typeof(AnimationDebugWindow), false, "AnimationDebugWindow", true);
        }

        private GameObject m_selectObj = null;
        private GameObject m_playObj = null;

        public void Dispose()
        {
        }

        protected void Update()
        {
        }

        protected void OnGUI()
        {
            GameObject select_obj = EditorGUILayout.ObjectField(m_selectObj, typeof(GameObject)) as GameObject;
            if (select_obj)
            {
                // This compares against the stored selection before it is replaced, so the clip
                // listing runs once per new choice.
                bool changed = select_obj != m_selectObj;
                if (changed)
                {
                    m_selectObj = select_obj;
                    ListupAnimClip();
                }

                // Unity's bool conversion makes !m_playObj true both before the first spawn and
                // after the instance has been destroyed.
                if (Application.isPlaying && (changed || !m_playObj))
                {
                    if (m_playObj)
                    {
                        // The old instance is destroyed before a new one is made, so at most one
                        // copy exists at a time.
                        Destroy(m_playObj);
                    }

                    m_playObj = Instantiate(m_selectObj);
                }
            }
        }

        /// <summary>
        /// アニメーションクリップの取得
        /// </summary>
        void ListupAnimClip()
        {
            var animator = m_selectObj.GetComponent<Animator>();

            if (animator)
            {
            }
        }
    }
}
