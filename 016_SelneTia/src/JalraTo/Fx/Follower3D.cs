/*
 * Moves this object to follow another object's position plus an offset. Start places it there at
 * once through Init, and each Update then eases it toward that goal.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
    public class Follower3D : MonoBehaviour
    {
        public GameObject ElementToFollow;

        public Vector3 Offset = Vector3.zero;
        public float LerpingRatio = 5f;

        Transform _elementToFollowTransorm;
        Transform _transorm;

        /// <summary>
        /// Cached on first use; ElementToFollow must be assigned before Start, or reading its
        /// transform throws.
        /// </summary>
        protected Transform ElementToFollowTransorm
        {
            get
            {
                if (_elementToFollowTransorm == null)
                {
                    this._elementToFollowTransorm = ElementToFollow.transform;;
                }
                return this._elementToFollowTransorm;
            }
        }

        protected Transform Transorm
        {
            get
            {
                if (this._transorm == null)
                {
                    this._transorm = this.transform;
                }

                return this._transorm;
            }
        }

        private void Start()
        {
            Init();
        }

        #region Public Methods
        public void Init()
        {
            SetupPosition(true);
        }
        #endregion

        #region Private Methods
        void Update()
        {
            SetupPosition();
        }

        private void SetupPosition(bool immediate = false)
        {
            // The offset is turned by this object's own rotation, not by the followed object's
            // rotation.
            var targetPosition = ElementToFollowTransorm.position + (this.Transorm.rotation * this.Offset);

            if (!immediate)
            {
                // The factor is smoothDeltaTime × LerpingRatio: at 60 fps, 0.0167 × 5 ≈ 0.083, so
                // about 8% of the gap closes each frame; Vector3.Lerp clamps factors above 1.
                targetPosition = Vector3.Lerp(this.Transorm.position, targetPosition, Time.smoothDeltaTime * LerpingRatio);
            }

            this.Transorm.position = targetPosition;
        }
        #endregion
    }
}
