namespace SelneTia.JalraTo.Core.Editor.Util
{
	/// <summary>
	/// What an animator step does.
	/// </summary>
	public enum AnimatorActionType
	{
		SetTrigger,
		PlayAnimation,
		SetBoolConditionValue,
		ResetTrigger,
		ReplaceRuntimeAnimationController
	}
}
