/*
 * Cycles a cabinet's display through several image frames. At start, it inserts its own current
 * frame first in AnimationList and clones its own object once for each distinct frame number. It
 * sets each clone's frame and parents the clones, marked static, under a new "Meshes" object
 * beside this one. It then removes its own mesh and renderer and runs a scheduled coroutine that
 * shows one clone at a time for a random delay. When the LOW_DETAIL_ON shader keyword is enabled,
 * the component removes itself instead.
 */
using System.Collections.Generic;
using UnityEngine;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using System.Collections;

namespace SelneTia.JalraTo.Lobby
{
    /// <summary>
    /// Settings for one frame of the cycle: the frame number and the range in seconds for how long
    /// the frame stays shown. The defaults are frame 0 held for exactly 1 s.
    /// </summary>
    [System.Serializable]
    public class CabinetAnimationInfo
    {
        public int CabinetFrameNumber;
        public float AnimationDelayMinTime;
        public float AnimationDelayMaxTime;

        public CabinetAnimationInfo()
        {
            AnimationDelayMinTime = 1;
            AnimationDelayMaxTime = 1;
            CabinetFrameNumber = 0;
        }
    }

    public class CabinetDisplayAnimator:MonoBehaviour
    {
        public float AnimationDelayMinTime = 2f;
        public float AnimationDelayMaxTime = 5f;
        public List<CabinetAnimationInfo> AnimationList = new List<CabinetAnimationInfo>();

        /// <summary>
        /// Starts at -1 so the first GetNextCabinet advances to entry 0, which is this cabinet's
        /// own frame.
        /// </summary>
        private int _currentAnimationNumber = -1;
        private float _currentAnimationDelay = 1;
        /// <summary>
        /// Keyed by frame number, so repeated frame entries in the list share one clone.
        /// </summary>
        private Dictionary<int, GameObject> _animationGameObjects = new Dictionary<int, GameObject>();

        void Awake()
        {           
            if (Shader.IsKeywordEnabled("LOW_DETAIL_ON"))
            {
                Destroy(this);
                // Destroy is deferred to the end of the frame, so the component is also disabled
                // at once.
                this.enabled = false;
                return;
            }            
        }

		#region Unity Callbacks
		private void Start()
        {
            // A CabinetDisplayChanger must be on this object. Its current frame, with this
            // component's delay range, becomes the first entry.
            CabinetDisplayChanger cabinetDisplayChanger = GetComponent<CabinetDisplayChanger>();

            CabinetAnimationInfo animInfo = new CabinetAnimationInfo();
            animInfo.CabinetFrameNumber = cabinetDisplayChanger.CabinetImageNumber;
            animInfo.AnimationDelayMinTime = AnimationDelayMinTime;
            animInfo.AnimationDelayMaxTime = AnimationDelayMaxTime;

            AnimationList.Insert(0, animInfo);

            // Create parent for my stuff since we're going to static batch it!
            GameObject goMesh = new GameObject("Meshes");
            Transform goMeshTransform = goMesh.transform;
            goMeshTransform.parent = this.transform.parent;
            // The container copies the parent's space with an identity local transform.
            goMeshTransform.localPosition = Vector3.zero;
            goMeshTransform.localRotation = Quaternion.identity;
            goMeshTransform.localScale = Vector3.one;
            for (int i = 0; i < AnimationList.Count; i++)
            {
                CabinetAnimationInfo animationInfo = AnimationList[i];
                if (!_animationGameObjects.ContainsKey(animationInfo.CabinetFrameNumber))
                {
                    // Clone game object since they are static!
                    GameObject goClone = GameObject.Instantiate(this.gameObject, this.transform.position, this.transform.rotation);
                    cabinetDisplayChanger = goClone.GetComponent<CabinetDisplayChanger>();
                    // The setter clamps the frame to the valid range and rebuilds the clone's
                    // UV-shifted mesh.
                    cabinetDisplayChanger.CabinetImageNumber = animationInfo.CabinetFrameNumber;
                    CabinetDisplayAnimator cda = goClone.GetComponent<CabinetDisplayAnimator>();
                    // The clone's copy of this component is removed so that only this instance
                    // runs the cycle.
                    GameObject.Destroy(cda);

                    goClone.isStatic = true;
                    goClone.SetActive(true);
                    goClone.transform.parent = goMeshTransform;

                    _animationGameObjects.Add(animationInfo.CabinetFrameNumber, goClone);
                }
            }

            //deactivate my own renderer
            Destroy(GetComponent<MeshRenderer>());
            // Together with the renderer removal, this leaves this object with no mesh of its own,
            // so only the clones are drawn.
            Destroy(GetComponent<MeshFilter>());

            StartAnimation();
        }

		#endregion
		void StartAnimation()
        {
            // With only its own entry, there is nothing to cycle, and the single clone simply
            // stays active.
            if (AnimationList.Count > 1)
            {
                CoroutineScheduler.Instance.RunCoroutine(AnimationLoop(),
                    CoroutineScheduler.CoroutineGroupType.LobbyGroup, null, null);
            }
        }

        void GetNextCabinet()
        {
            // Increase index
            _currentAnimationNumber++;
            // Wraps back to the first entry after the last.
            if (_currentAnimationNumber >= AnimationList.Count)
            {
                _currentAnimationNumber = 0;
            }

            CabinetAnimationInfo animationInfo = AnimationList[_currentAnimationNumber];
            // Returns without changing the visible clone or the current delay.
            if (!_animationGameObjects.ContainsKey(animationInfo.CabinetFrameNumber))
            {
                return;
            }

            foreach (KeyValuePair<int, GameObject> pair in _animationGameObjects)
            {
                pair.Value.SetActive(false);
            }

            _animationGameObjects[animationInfo.CabinetFrameNumber].SetActive(true);

            // Calculate animation delay!
            _currentAnimationDelay = UnityEngine.Random.Range(animationInfo.AnimationDelayMinTime, animationInfo.AnimationDelayMaxTime);
        }

        IEnumerator AnimationLoop()
        {
            //skip the first tick... since it is time to do the initial setup
            yield return new WaitForEndOfFrame();

            // Unity's == reports destroyed components as null, so each wait is followed by a check
            // that ends the loop once this component is gone.
            if (this == null)
            {
                yield break;
            }
            GetNextCabinet();

            while (true)
            {
                // Waits the delay chosen by the previous GetNextCabinet before switching frames.
                yield return new WaitForSeconds(_currentAnimationDelay);

                if (this == null)
                {
                    yield break;
                }

                yield return new WaitForEndOfFrame();

                if (this == null)
                {
                    yield break;
                }

                GetNextCabinet();
            }           
        }
    }
}
