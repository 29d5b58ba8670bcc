/*
 * A breadcrumb logger whose methods all do nothing, so adding targets, logging and flushing have
 * no effect. Targets is never assigned and stays null, and IsEnabled is only stored.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Breadcrumb;

namespace SelneTia.CyleBex.Infrastructure
{
	public class BreadCrumbLoggerStub : IBreadcrumbLogger
	{
		public IList<IBreadcrumbTarget> Targets { get; private set; }
		public bool IsEnabled { get; set; }

		public void AddTarget(IBreadcrumbTarget target)
		{
			
		}

		public void RemoveTarget(IBreadcrumbTarget target)
		{
			
		}

		public void Log(BreadcrumbChannel channel, object source, BreadcrumbEvent evt, string message, IDictionary<string, object> messageParameters = null)
		{
			
		}

		public void Log(BreadcrumbChannel channel, object source, string message, IDictionary<string, object> messageParameters = null)
		{
			
		}

		public void Flush()
		{
			
		}
	}
}
