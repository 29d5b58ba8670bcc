/*
 * Scheduler used when the debug console is on, able to fake two failures. Out-of-disk-space is
 * reported when the base check says so or when a static predicate accepts the active bundle's
 * name. A download is failed outright when BlockSelectedTitles is on and the lowercased bundle
 * name contains a token from BlockableTokenMatches. All of this setup is static, so it applies to
 * every instance at once.
 */
using System;
using System.Linq;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Debugging
{
    public class DebugAssetBundleScheduler : AssetBundleScheduler
    {
        /// <summary>
        /// Matched as substrings of the lowercased name, so "Extra_MoreTiles" is blocked by "more".
        /// </summary>
        public static readonly string[] BlockableTokenMatches = {"lepre", "more"};
        
        private static Func<string, bool> _fakeOutOfSpacePredicate = null;
        private static readonly Func<string, bool> _blockedTitleSelector = bundleName => BlockableTokenMatches.Any(bundleName.Contains);

        public DebugAssetBundleScheduler(AssetBundleCacher assetBundleCacher, IDownloader downloaderComponent, IAssetBundlesMetafileManager assetBundlesMetafileManager, AssetBundleConfigInfo assetBundleConfigInfo) : base(assetBundleCacher,downloaderComponent,assetBundlesMetafileManager, assetBundleConfigInfo)
        {
        }

        protected override bool IsOutOfDiskSpace()
        {
            return base.IsOutOfDiskSpace() || ShouldFakeOutOfDiskSapace(ActiveBundle.Name);
        }

        /// <summary>
        /// Passing null turns the fake off, and the base result still applies.
        /// </summary>
        public static void SetFakeOutOfDiskSpacePredicate(Func<string,bool> fakeOutOfSpacePredicate)
        {
            _fakeOutOfSpacePredicate = fakeOutOfSpacePredicate;
        }

        private bool ShouldFakeOutOfDiskSapace(string assetBundleName)
        {
            if (FakeSpaceSetting())
            {
                return true;
            }
            
            return _fakeOutOfSpacePredicate != null && _fakeOutOfSpacePredicate(assetBundleName);
        }

        private bool FakeSpaceSetting()
        {
            return false;
        }


        public static bool BlockSelectedTitles { get; set; }

        /// <summary>
        /// A blocked bundle gets its outcome failed with a retries-exceeded exception, and the base
        /// download request is skipped.
        /// </summary>
        protected override void RequestAssetBundleDownload(IPromise<IAssetBundle> assetBundlePromise, IAssetBundle assetBundle)
        {
            if (BlockSelectedTitles && _blockedTitleSelector(assetBundle.Name.ToLower())) 
            { 
                assetBundle.Outcome.ReportFail(new DownloadRetriesExceededException("Test Fail *" + assetBundle.Name + "*", new Exception("Test Inners")));
            }
            else
            {
                base.RequestAssetBundleDownload(assetBundlePromise, assetBundle);   
            }
         

        }


     
     
    }
}
