/*
 * Holds four download retry settings as a fixed value exposed through IAssetDownloadRetryStrategy.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Info
{

	    public class AssetDownloadRetryStrategy : IAssetDownloadRetryStrategy
	    {
            /// <summary>
            /// Stores the arguments unchanged with no range checks; private setters keep them fixed
            /// after construction.
            /// </summary>
            public AssetDownloadRetryStrategy(float percThreshold, int timeThreshold, int urlLooping, int numRetries)
            {
                this.PercThreshold = percThreshold;
                this.TimeThreshold = timeThreshold;
                this.UrlLooping = urlLooping;
                this.NumRetries = numRetries;
            }

            public float PercThreshold { get; private set; }
            public int TimeThreshold { get; private set; }
            public int UrlLooping { get; private set; }
            public int NumRetries { get; private set; }
	    }
}
