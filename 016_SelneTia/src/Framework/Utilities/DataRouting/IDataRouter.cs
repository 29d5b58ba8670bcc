/*
 * Declares subscribing and unsubscribing callbacks that take a value of a generic type.
 */
using System;

namespace SelneTia.Framework.Utilities.DataRouting
{
	public interface IDataRouter
	{
		void Subscribe<TType> ( Action<TType> action );
		void Unsubscribe<TType> ( Action<TType> action );
	}
}
