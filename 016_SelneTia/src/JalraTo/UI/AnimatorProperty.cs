/*
 * Animator parameter key that keeps its name for ordinal comparison alongside the hash Unity's
 * Animator uses to look parameters up.
 */
using UnityEngine;

namespace JalraTo.UI
{
	public struct AnimatorProperty
	{
		public readonly int Hash;
		private readonly string _name;

		public AnimatorProperty(string name)
		{
			_name = name;
			Hash = Animator.StringToHash(name);
		}

		public bool IsName(string name)
		{
			return _name.Equals(name, System.StringComparison.Ordinal);
		}
	}
}
