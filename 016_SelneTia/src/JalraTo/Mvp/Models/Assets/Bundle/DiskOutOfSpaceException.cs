/*
 * IOException subtype for a full disk; the inner exception is optional and defaults to null.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    class DiskOutOfSpaceException : System.IO.IOException
    {
        public DiskOutOfSpaceException(string message, Exception innnerException = null) : base(message, innnerException)
        {
        }
    }
}
