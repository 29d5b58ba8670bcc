/*
 * Provides one lazily created instance of this serializable data, built from a path equal to the
 * type's name.
 */
using SelneTia.JalraTo.Mvp.Models.Assets;

namespace SelneTia.JalraTo.Core
{
	public class BuildConfigInfo : SerializableData
	{
		protected static BuildConfigInfo _instance ;

		private const string fileName = "BuildConfigInfo";

		public BuildConfigInfo(string filePath) : base(filePath) { }
		public BuildConfigInfo(): base() {}


		private static BuildConfigInfo CreateInstance()
		{
			// The base constructor receives the type name as its file path.
			return new BuildConfigInfo(typeof(BuildConfigInfo).Name);
		}

		public static BuildConfigInfo Instance
		{
			get
			{
				if (_instance == null)
				{
					Instance = CreateInstance();
				}
				return _instance;
			}
			private set
			{
				_instance = value;
			}
		}

		/// <summary>
		/// There are no omittable values to reset.
		/// </summary>
		protected override void ResetOmittableValues()
		{
		}
	}
}
