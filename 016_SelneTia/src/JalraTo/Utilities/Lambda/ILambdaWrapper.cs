/*
 * Wrapped lambda that reports invocation by passing itself, with a liveness check and Dispose.
 */
using System;

namespace SelneTia.JalraTo.Utilities.Lambda
{
    public interface ILambdaWrapper
    {
        event Action<ILambdaWrapper> Invoked;

        bool IsAlive();

        void Dispose();
    }
}
