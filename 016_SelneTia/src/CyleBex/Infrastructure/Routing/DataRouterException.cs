/*
 * Reports an uncaught error raised while routing data, putting the data's type into the message
 * and keeping the original error as the inner exception.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Routing
{
  public class DataRouterException : Exception
  {
    public DataRouterException(Type type, Exception innerException)
      : base(string.Format("Uncaught error routing data of type {0}", type), innerException)
    {
    }
  }
}
