/*
 * Single per-scene updater that calls Evaluate on each registered animator data object once per
 * frame. It passes the real time since startup, so evaluation is unaffected by time scale.
 * Registration goes into a list, and the frame loop reads an array copy that is rebuilt only after
 * the list changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public class AnimatorEvaluator : MonoBehaviour
    {
        readonly List<IAnimatorData> _datas = new List<IAnimatorData>();

        IAnimatorData[] _animators;
        bool _isDirty = true;
        
        static AnimatorEvaluator _instance;
        /// <summary>
        /// Created on first access on a new GameObject; Unity's null check also treats a destroyed
        /// instance as null, so a fresh one is made in that case.
        /// </summary>
        public static AnimatorEvaluator Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("AnimatorEvaluator");
                    _instance = go.AddComponent<AnimatorEvaluator>();
                }
                return _instance;
            }
        }

        public void Add(IAnimatorData data)
        {
            _datas.Add(data);
            _isDirty = true;
        }

        public void Remove(IAnimatorData data)
        {
            _datas.Remove(data);
            _isDirty = true;
        }

        /// <summary>
        /// An Add or Remove during a frame's loop changes only the list; the array being iterated
        /// stays as it is until the next frame rebuilds it.
        /// </summary>
        void UpdateIfDirty()
        {
            if (_isDirty)
            {
                _animators = _datas.ToArray();
                _isDirty = false;
            }
        }

        void Update()
        {
            UpdateIfDirty();
            if (_animators != null)
                for (int i = 0; i < _animators.Length; ++i)
                {
                    var animator = _animators[i];
                    animator.Evaluate(Time.realtimeSinceStartup);
                }
        }
    }
}
