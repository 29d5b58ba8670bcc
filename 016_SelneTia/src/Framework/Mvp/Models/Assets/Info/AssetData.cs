using System;

namespace SelneTia.Framework.Mvp.Models.Assets.Info
{
	/// <summary>
	/// Data container to store asset path and type.
	/// </summary>
	public class AssetData
	{
        /// <summary>
        /// A plain holder; either field may be null when the parameterless constructor is used.
        /// </summary>
        public Type Type;
		public string Path;
		
		public AssetData() {
		}

	    public AssetData(string path, Type type)
	    {
            Type = type;
	        Path = path;
	    }
    }
}
