/*
 * A Unity ScriptableObject asset listing bundle download entries. Setup calls each entry's Setup
 * in list order. ToString joins the entries' text after a header with no separator, and returns
 * null when the list is unset.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SelneTia.JalraTo.DataStrutures
{
    public class AssetBundleSettings : ScriptableObject
    {
        public List<AssetBundleDownloadInfo> Items;

        public void Setup()
        {
            foreach (AssetBundleDownloadInfo item in Items)
            {
                item.Setup();
            }
        }

        public override string ToString()
        {
            if (Items == null)
            {
                return null;
            }

            StringBuilder result = new StringBuilder("[AssetBundleSettings]");
            foreach (AssetBundleDownloadInfo item in Items)
            {
                result.Append(item.ToString());
            }
            return result.ToString();
        }
    }
}
