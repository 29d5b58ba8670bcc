namespace SelneTia.JalraTo.Core
{
	/// <summary>
	/// Detail levels of the device's shaders; a QualityMask picks any of them.
	/// </summary>
	public enum QualityTypes
	{
		HD,
		MD,
		SD
	}
}
