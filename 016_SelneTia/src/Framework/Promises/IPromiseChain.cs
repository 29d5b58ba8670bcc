using System;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Promises
{
	/// <summary>
	/// Queues promise factories that Do runs one after another.
	/// </summary>
	public interface IPromiseChain : IBasePromise
	{
		IPromiseChain Chain(Func<IPromise> promise);

		/// <summary>
		/// The step is queued only when the condition is true.
		/// </summary>
		IPromiseChain Chain(Func<IPromise> promise, bool condition);

		IPromise Do();
	}
}
