/*
 * Exception that carries the name of the tracker method that failed, alongside the message and an
 * optional inner exception.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Tracking
{
  public class AppsFlyerException : Exception
  {
    public readonly string MethodName;

    public AppsFlyerException(string methodName, string message, Exception innerException = null)
      : base(message, innerException)
    {
      this.MethodName = methodName;
    }

    /// <summary>
    /// Joins the message and the method name with no separator, so message "failed" and method
    /// "Init" give "failedInit". The stack trace and inner exception are left out.
    /// </summary>
    public override string ToString()
    {
      return this.Message + this.MethodName;
    }
  }
}
