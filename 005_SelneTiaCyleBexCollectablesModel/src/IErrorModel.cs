/*
 * Error shape carrying an Int32 code and a message string.
 */
using System;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IErrorModel
    {
        Int32 Code { get; }
        
        String Message { get; }
        
        
    }
}
