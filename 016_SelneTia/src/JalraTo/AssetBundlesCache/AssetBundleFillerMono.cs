/*
 * On Awake, reads the saved bundle list from data.json and starts downloading every entry.
 */
using UnityEngine;

namespace SelneTia.JalraTo.AssetBundlesCache
{
    public class AssetBundleFillerMono : MonoBehaviour
    {
        private void Awake()
        {
            AssetBundleCacheFiller filler = AssetBundleCacheFiller.ReadFromFile();
            filler.Process();
        }
    }
}
