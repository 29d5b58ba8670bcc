/*
 * Declares a wrapper with an Invoked event that passes itself, a liveness check and Dispose.
 */
using System;

namespace SelneTia.Framework.Utilities.Lambda
{
	public interface ILambdaWrapper
	{
		event Action<ILambdaWrapper> Invoked;
		
		bool IsAlive();

		void Dispose();
	}
}
