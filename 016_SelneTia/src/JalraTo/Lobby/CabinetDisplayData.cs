using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelneTia.JalraTo.Utility;
using System.Linq;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Utilities.HierarchyTraversal;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.SerializedObject;

namespace SelneTia.JalraTo.Lobby
{
    public class CabinetDisplayData : ScriptableObject
    {
        public List<CabinetDisplayDataInfo> cabinetDisplayDataInfo = new List<CabinetDisplayDataInfo>();

        private bool StaticMeshComputed = false;
        private GameObject rootBatch;
        private StaticMeshBatcher StaticBatcher = new StaticMeshBatcher();

        private string BatchedObjectName = "BatchedObjectCabinetData";
        private string BatchedObjectTag;

        protected Dictionary<string, Mesh> MeshList = new Dictionary<string, Mesh>();

        public CabinetDisplayDataInfo GetData(CabinetDisplayChanger.CabinetTypeEnum type)
        {
            return cabinetDisplayDataInfo.FirstOrDefault(a => a.Type == type);
        }

        public void ResetBatching()
        {
            StaticMeshComputed = false;
            StaticBatcher.Reset();
        }

        public void AddObjectToBatch(GameObject obj)
        {
            StaticBatcher.Add(obj);
        }
        
        public bool RuntimeMode
        {
            get
            {
                bool isRunning = false;
#if UNITY_EDITOR
                isRunning = UnityEditor.EditorApplication.isPlayingOrWillChangePlaymode && UnityEditor.EditorApplication.isPlaying;
#else
                isRunning = true;
#endif
                return isRunning;
            }
        }

        public bool NeedToBeBatchedAtRuntime
        {
            get
            {
                bool isRunning = RuntimeMode;
                return isRunning;
            }
        }

        IEnumerator StartBatch()
        {
            yield return new WaitForEndOfFrame();

            if (this == null)
                yield break;

            StaticBatcher.Compute(rootBatch);
        }

        public void ComputeBatch()
        {
            if (!StaticMeshComputed && NeedToBeBatchedAtRuntime)
            {
                rootBatch = HierarchyTraversal.SearchByTagThenName(BatchedObjectTag, BatchedObjectName);

                if (rootBatch != null)
                {
                    DestroyEmptyMeshContainer();
                }

                CreateEmptyMeshContainer();
                CoroutineScheduler.Instance.RunCoroutine(StartBatch(), CoroutineScheduler.CoroutineGroupType.LobbyGroup, null, null);
                StaticMeshComputed = true;
            }
        }
        
        private void DestroyEmptyMeshContainer()
        {
            if (rootBatch != null)
            {
                DestroyImmediate(rootBatch);
                rootBatch = null;
            }
        }

        private void CreateEmptyMeshContainer()
        {
            rootBatch = new GameObject(BatchedObjectName);
            rootBatch.tag = BatchedObjectTag;
        }

        void OnEnable()
        {
            BatchedObjectTag = AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Lobby3DBatchMesh);
            Reset();
        }

        void OnDisable()
        {
            Reset();
        }

        public void Reset()
        {
            ResetBatching();
            ResetCachedProcessedMesh();
        }

        public void ResetCachedProcessedMesh()
        {
            MeshList.Clear();
        }

        public Mesh GetCachedProcessedMesh(string cabinetName)
        {
            Mesh mesh = null;
            MeshList.TryGetValue(cabinetName, out mesh);
            return mesh;
        }

        public void AddCachedProcessedMesh(string cabinetName, Mesh mesh)
        {
            if (!MeshList.ContainsKey(cabinetName))
            {
                MeshList.Add(cabinetName, mesh);
            }
            else
            {
                MeshList[cabinetName] = mesh;
            }
        }
    }
}
