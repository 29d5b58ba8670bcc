using UnityEngine;
using SelneTia.JalraTo.Utility;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace SelneTia.JalraTo.Lobby
{
    /// <summary>
    /// This component is used to change the uv offset depending on the current wanted preview index out of the number of possible previews (TotalImageNumber)
    /// N.B.
    /// Uv are done per 256x256 texture so an output image is 256x(N*256)
    /// 
    /// where N (NumberOfImageOnWidth) * M (NumberOfImageOnHeight) = TotalImageNumber
    /// </summary>
    /// 
    [ExecuteInEditMode]
    public class CabinetDisplayChanger : MonoBehaviour
    {
        /// <summary>
        /// this class will manage the batching automagically
        /// </summary>
        public CabinetDisplayData CabinetDisplayData;

        public GameObject ObjectToStaticBatch;
        public Mesh OriginalMesh;
        public enum CabinetTypeEnum
        {
            SquaredOneDisplay = 0,
            SquaredTwoDisplay = 1, 
            Round = 2, 
        }

        public CabinetTypeEnum CabinetType;

        [HideInInspector]
        [SerializeField]
        protected int _cabinetImageNumber;

        private MeshFilter _cachedMeshFilter;

        public Mesh GetOriginalMesh()
        {
            if (OriginalMesh != null)
            {
                return OriginalMesh;
            }
            Mesh mesh = null;
            MeshFilter mf = CachedMeshFilter;
            if (mf != null)
            {
                mesh = mf.mesh;
            }
            return mesh;
        }

        public MeshFilter CachedMeshFilter
        {
            get
            {
                if (_cachedMeshFilter == null)
                {
                    _cachedMeshFilter = GetComponent<MeshFilter>();
                }
                return _cachedMeshFilter;
            }
            set
            {
                _cachedMeshFilter = value;
            }
        }

		#region Unity Callbacks
		void Awake()
        {
            ObjectToStaticBatch = this.gameObject;
            ResetBake();
        }

#if UNITY_EDITOR
        private void OnEnable()
        {
            MonoBehaviour[] mbs = gameObject.GetComponents<MonoBehaviour>();
            foreach (var mb in mbs)
            {
                if (mb == null)
                {

                    UnityEngine.Debug.LogWarning("mono is null on object: " + this.gameObject.name + " " + this.GetInstanceID());
                }
            }
        }
#endif

		#endregion
		private void ResetBake()
        {
            OriginalMesh = GetOriginalMesh();
            UpdateCabinet();
            CabinetDisplayData.ComputeBatch();
        }

        public CabinetDisplayDataInfo DataInfo
        {
            get
            {
                if (CabinetDisplayData != null)
                {
                    return CabinetDisplayData.GetData(CabinetType);
                }
                return null;
            }
        }

        public int NumberOfImageOnWidth
        {
            get
            {
                if (DataInfo != null)
                {
                    return DataInfo.NumberOfImageOnWidth;
                }
                return 3;
            }
        }

        public float YPercentageOfTextureUsedByCabinet
        {
            get
            {
                if (DataInfo != null)
                {
                    return DataInfo.YPercentageOfTextureUsedByCabinet;
                }
                return 0.14f;
            }
        }

        public int NumberOfImageOnHeight
        {
            get
            {
                if (DataInfo != null)
                {
                    return DataInfo.NumberOfImageOnHeight;
                }
                return 3;
            }
        }

        public int TotalImageNumber
        {
            get
            {
                if (DataInfo != null)
                {
                    return DataInfo.TotalImageNumber;
                }
                return 30;
            }
        }

        public int CabinetImageNumber
        {
            get { return _cabinetImageNumber; }
            set
            {
                int val = Mathf.Clamp(value, 0, TotalImageNumber - 1);
                if (val != _cabinetImageNumber)
                {
                    _cabinetImageNumber = val;
                    UpdateCabinet();
                }
            }
        }

        protected string CabinetTypeName
        {
            get { return CabinetType.ToString(); }
        }

        protected string CabinetName
        {
            get
            {
                return CabinetTypeName + "_" + _cabinetImageNumber;
            }
        }

		#region Unity Callbacks
		void OnDestroy()
        {
            CabinetDisplayData.ResetBatching();
        }

		#endregion
		public void UpdateCabinet()
        {
            MeshFilter mf = CachedMeshFilter;
            if (mf != null)
            {
                if (CabinetDisplayData.RuntimeMode)
                {
                    // Try to get pre calculated cabinet mesh from cache
                    Mesh uvMesh = CabinetDisplayData.GetCachedProcessedMesh(CabinetName);

                    // If we already have the mesh
                    if (uvMesh != null)
                    {
                        mf.mesh = uvMesh;// Use the pre calculated one
                        if (CabinetDisplayData.NeedToBeBatchedAtRuntime)
                        {
                            CabinetDisplayData.AddObjectToBatch(this.gameObject);
                        }
                        return; //exit we need nothing more
                    }
                }

                Mesh origMesh = GetOriginalMesh();
                if (origMesh != null)
                {
                    // index must take in account the masks edge
                    float u = 1f / NumberOfImageOnWidth;
                    float v = 1f - (1f - YPercentageOfTextureUsedByCabinet) / NumberOfImageOnHeight;

                    int uIndex = CabinetImageNumber % NumberOfImageOnWidth;
                    int vIndex = CabinetImageNumber / NumberOfImageOnWidth;

                    float uSpace = uIndex * u;
                    float vSpace = vIndex * v;                  

                    Vector2 shift = new Vector2(uSpace, vSpace);

                    Mesh m = MeshUtility.ShiftUV(shift, origMesh);
                    mf.mesh = m;

                    CabinetDisplayData.AddCachedProcessedMesh(CabinetName, m);
                }

                if (CabinetDisplayData.NeedToBeBatchedAtRuntime)
                {
                    CabinetDisplayData.AddObjectToBatch(this.gameObject);
                }
            }
        }
    }
}
