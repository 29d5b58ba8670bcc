/*
 * Serializable pair of method name and class name used in logging calls; the private fields carry
 * SerializeField so Unity serializes them while the setters stay private. ToNewRelicMethodInfo
 * converts the pair for NewRelic, passing a fixed 0 as the third argument.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.NewRelic;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.CashmanEventLogger
{
    [Serializable]
    public class MethodInfoLog
    {
        public MethodInfoLog(string methodName, string className) {
            MethodName = methodName;
            ClassName = className;
        }

        [SerializeField] private string _methodName;

        public string MethodName {
            get { return _methodName; }
            private set { _methodName = value; }
        }

        [SerializeField] private string _className;

        public string ClassName {
            get { return _className; }
            private set { _className = value; }
        }

        public NewRelicMethodInfo ToNewRelicMethodInfo() {
            // A new NewRelicMethodInfo is created on every call.
            return new NewRelicMethodInfo(MethodName, ClassName, 0);
        }
    }
}
