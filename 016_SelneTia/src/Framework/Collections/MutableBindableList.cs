/*
 * Exposes the wrapped MutableList itself through Value, so callers edit it in place. Assigning
 * Value or calling Set always throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Collections
{
	public class MutableBindableList<T> : BindableList<T>
	{
		public MutableBindableList()
		{
		}

		public MutableBindableList(List<T> value) : base(value)
		{
		}

		new public MutableList<T> Value
		{
			get { return _value; }

			set
			{
				throw new System.InvalidOperationException();
			}
		}

		public void Set(List<T> newValue)
        {
			throw new System.InvalidOperationException();
		}
    }
}
