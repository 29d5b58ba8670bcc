using System;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Promises
{
	/// <summary>
	/// A promise that can be disposed: it leaves the shared register and drops its listeners.
	/// </summary>
	public interface IDisposablePromise : IBasePromise, IDisposable
	{
	}
}
