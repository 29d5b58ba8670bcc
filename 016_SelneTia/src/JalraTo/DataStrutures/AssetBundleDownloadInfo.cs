namespace SelneTia.JalraTo.DataStrutures
{
	using System;
	using System.Linq;
	using Assets;
	using Framework.Mvp.Models.Application.Impl;
	using Framework.Mvp.Models.Assets.Bundle;
	using Mvp.Models.Assets.Bundle;
	using UnityEngine;
	using UnityEngine.Serialization;

	/// <summary>
	/// Boot bundle download info.
	/// </summary>
	[Serializable]
	public class AssetBundleDownloadInfo : IBundlePriorityOrderer, IComparable
	{
		private static readonly string[] BannedGameSpriteSheetNames = { "base", "shared" };

		public string Name;
		public AssetBundleDownloadPriority DownloadPriority;
		public int DownloadPriorityOffset;
		/// <summary>
		/// The download priority base is used by the sub game to prevent us having to modify our boot list (when the system is a front of house and boot system)
		/// This should not be used for non-game tiles
		/// </summary>
		public int DownloadPriorityBase;
		public bool DisabledAndroid;
		public bool DisabledAmazon;
		public bool DisablediOS;
		[SerializeField]
		private string _gameSpriteSheetName;
		[FormerlySerializedAs("_type")]
		[SerializeField]
		private AssetBundleCategory _bundleCategory;
		private bool _paused;
		//index used by the recourse managers to sort the bundles
		private int _order;
		//this is to lower the priority order by a fixed ammount, this is so that when we want to prioritize assets on ondemand we can do so without overwriting the logic
		private PriorityOrderEnum _priorityOrder;

		private Mvp.Models.Assets.Bundle.IAssetBundle _bundle;

		/// <summary>
		/// The platform flags default to true, so a bundle built with only a name is disabled on
		/// every platform.
		/// </summary>
		public AssetBundleDownloadInfo(string name, AssetBundleDownloadPriority downloadPriority = AssetBundleDownloadPriority.SERVER, int downloadPriorityOffset = 0, bool disabledAndroid = true, bool disabledAmazon = true, bool disablediOS = true)
		{
			this.Name = name;
			this.DownloadPriority = downloadPriority;
			this.DownloadPriorityOffset = downloadPriorityOffset;
			this.DisabledAndroid = disabledAndroid;
			this.DisabledAmazon = disabledAmazon;
			this.DisablediOS = disablediOS;
			this.DownloadPriorityBase = 0;
			// The fields are assigned before this check, so the exception message shows the
			// rejected name. Setup only runs once the name is known to be valid.
			if(string.IsNullOrEmpty(this.Name))
				throw new System.ArgumentException("DownloadTileAnalytics - Argument bundleName cannot be null or empty bundleName " + this.Name, "bundleName");

			this.Setup();
		}

		/*
		 *
		 * Public Getters and setters
		 * 
		 * 
		 *  
		 * **/

		public string GameSpriteSheetName
		{
			get { return this._gameSpriteSheetName; }
		}

		public bool IsGameTileAssetBundle
		{
			get { return this.BundleCategory == AssetBundleCategory.GameTile; }
		}

		public bool IsCollectableAssetBundle
		{
			get { return this.BundleCategory == AssetBundleCategory.Collectable; }
		}

		/// <summary>
		/// This is usefull for the system so it can allow the ability to restore to the original download priority
		/// </summary>
		/// <value>The stored order.</value>
		public int StoredOrder
		{
			// StoredOrder only reads DownloadPriorityBase. Changes made through OffsetOrder or
			// PriorityOrder do not affect it.
			get { return this.DownloadPriorityBase; }
		}

		public int OffsetOrder
		{
			get { return this.DownloadPriorityOffset; }
			set { this.DownloadPriorityOffset = value; }
		}

		public int GetDownloadPriority()
		{
			return (int) this.DownloadPriority + this.DownloadPriorityBase + this.DownloadPriorityOffset;
		}

		public bool IsDisabled
		{
			get
			{
				switch(ApplicationConfigurationStorage.Instance.CoreTechContext.App.Platform)
				{
					case SelneTia.CyleBex.Infrastructure.Platform.IPad:
					case SelneTia.CyleBex.Infrastructure.Platform.IPhone:
						return this.DisablediOS;
					case SelneTia.CyleBex.Infrastructure.Platform.Android:
						return this.DisabledAndroid;
					case SelneTia.CyleBex.Infrastructure.Platform.Amazon:
						return this.DisabledAmazon;
					default:
						// Any platform other than iPad, iPhone, Android and Amazon treats every
						// bundle as disabled.
						return true;
				}
			}
		}

		public bool IsEmbedded
		{
			get { return this.DownloadPriority == AssetBundleDownloadPriority.LOCAL; }
		}

		public AssetBundleCategory BundleCategory
		{
			get { return this._bundleCategory; }
		}

		/*
		 * End of public getters and setters**/

		public void Setup()
		{
			this.GetInfoType();
		}

		private void GetInfoType()
		{
			var split = new BundleNameInfo(this.Name);
			// Bundles with no category, or with a category other than gametiles or collectables,
			// keep their serialized _bundleCategory.
			if(string.IsNullOrEmpty(split.Category) == false)
			{
				if(split.Category == "gametiles")
				{
					this._bundleCategory = AssetBundleCategory.GameTile;
					if(split.BundleNameSplit.Length > 1)
					{
						// For a gametiles bundle, the second part of the bundle name is the sprite
						// sheet name. A name of "base" or "shared" is cleared to empty. A name
						// with only one part leaves the serialized value as it is.
						this._gameSpriteSheetName = split.BundleNameSplit[1];
						if(BannedGameSpriteSheetNames.Contains(this._gameSpriteSheetName))
						{
							this._gameSpriteSheetName = string.Empty;
						}
					}
				}
				else if(split.Category == "collectables")
				{
					this._bundleCategory = AssetBundleCategory.Collectable;
				}
			}
		}

		public int CompareTo(object obj)
		{
			if(obj == null)
				return -1; // not comparable, always inferior

			var item = obj as IBundlePriorityOrderer;

			return item == null ? -1 : this.Order.CompareTo(item.Order);
		}

		public virtual int Order
		{
			get
			{
				// A paused bundle always sorts last, whatever its priority, until Pause(false) is
				// called.
				if(this._paused)
					return int.MaxValue;

				// Order is the download priority sum plus the temporary priority order, clamped to
				// int.MinValue + 1 and above, so a lower value sorts first. For example, priority
				// 100, base 20, offset 5 and a priority order of -50 gives 75. The sum is plain
				// int arithmetic and is not checked for overflow.
				return Mathf.Clamp(this.GetDownloadPriority() + (int) this._priorityOrder, int.MinValue + 1, int.MaxValue);
			}

		}

		public PriorityOrderEnum PriorityOrder
		{
			set { this._priorityOrder = value; }
		}

		/// <summary>
		/// This drops a temporary reprioritisation without touching the stored base or offset.
		/// </summary>
		public void ResetPriorityOrder()
		{
			this._priorityOrder = PriorityOrderEnum.Normal;
		}

		public void Pause(bool value)
		{
			this._paused = value;
		}

		public override string ToString()
		{
			return string.Format("[AssetBundleDownloadInfo Name:{0} DownloadPriority:{1} PriorityOffset:{2} DisabledAndroid:{3} DisabledAmazon:{4} DisablediOS:{5}]", Name, DownloadPriority.ToString(), DownloadPriorityOffset, DisabledAndroid, DisabledAmazon, DisablediOS);
		}
	}
}
