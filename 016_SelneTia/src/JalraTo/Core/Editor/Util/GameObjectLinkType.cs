namespace SelneTia.JalraTo.Core.Editor.Util
{
	/// <summary>
	/// How a step finds its target: the object set in the inspector, or an identifier looked up at
	/// run time.
	/// </summary>
	public enum GameObjectLinkType
	{
		DirectReference,
		ByIdentifier
	}
}
