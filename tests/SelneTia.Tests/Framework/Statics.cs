using System;
using System.Reflection;
using SelneTia.CyleBex.Context;

namespace SelneTia.Tests.Framework
{
	/// <summary>
	/// What the framework tests share.
	/// </summary>
	internal static class Statics
	{
		/// <summary>
		/// A backend context with no services, for models that never reach one.
		/// </summary>
		public static readonly ICoreTechContext NoContext = DispatchProxy.Create<ICoreTechContext, NoServices>();

		public class NoServices : DispatchProxy
		{
			protected override object Invoke(MethodInfo targetMethod, object[] args)
			{
				return null;
			}
		}
	}
}
