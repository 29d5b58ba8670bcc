/*
 * Static logging front end. Each Dev, QA, Prod and Editor method carries a Conditional attribute
 * for its define symbol, so calls to it are compiled away, argument evaluation included, unless
 * that symbol is set. Calls that remain check the channel against the DConfig asset, which is
 * loaded from Resources on first use. They then go to RaiseLog, which maps Unity log types onto
 * the Log methods, or, for Editor logs, to RaiseEditorLog, which writes to the Unity console. The
 * Func<string> overloads build their message only after the channel check passes. LogError has no
 * condition and always reaches Log.Error.
 */
using System;
using LogType = UnityEngine.LogType;

using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.Core
{
    using Debug = UnityEngine.Debug;

    public static class Debugger
    {
        /// <summary>
        /// These define-symbol names are what the Conditional attributes test, so they must match
        /// the Scripting Define Symbols exactly, case included.
        /// </summary>
        public const string DEV_LOG = "DEV_LOG";
        public const string QA_LOG = "QA_LOG";
        public const string PROD_LOG = "PROD_LOG";
        public const string EDITOR_LOG = "EDITOR_LOG";


        /// <summary>
        /// Cached after the first load. Unity's overloaded null check also triggers a reload if the
        /// asset object has been destroyed.
        /// </summary>
        private static DebuggerConfig _debuggerConfig;

        private static DebuggerConfig DebuggerConfig
        {
            get
            {
                if (_debuggerConfig == null)
                {
                    // The path must name an asset inside a Resources folder. "DConfig" is also the
                    // default file name set by the CreateAssetMenu on DebuggerConfig.
                    _debuggerConfig = UnityEngine.Resources.Load<DebuggerConfig>("DConfig");
                }

                return _debuggerConfig;
            }
        }

        /// <summary>
        /// Both an unknown channel and DisableAllChannels give false, so a channel must be added to
        /// the asset before its logs appear.
        /// </summary>
        public static bool IsChannelActive(string channel)
        {
            return DebuggerConfig.IsChannelActive(channel);
        }

        #region Dev Logs
        //==============================================================================
        // Dev Logs are per developer.
        // All methods with Dev in their names are stripped from the build unless
        // "DEV_LOG" is set in the Scripting define symbols.
        
        [System.Diagnostics.Conditional(DEV_LOG)]
        public static void LogDev (object context, string channel, string msg, params object[] parameters)
        {
        }
        
        [System.Diagnostics.Conditional(DEV_LOG)]
        public static void LogDev(object context, string channel, Func<string> msg, params object[] parameters)
        {
   
        }
        
        [System.Diagnostics.Conditional(DEV_LOG)]
        public static void LogDev(UnityEngine.LogType logType,
                                   object context, string channel,
                                   string msg, params object[] parameters)
        {
            // The channel check runs before anything is handed to Log, so a muted channel costs
            // only a list lookup.
            if (!IsChannelActive(channel)) return;

            RaiseLog(context, msg, logType, parameters);
        }
        
        [System.Diagnostics.Conditional(DEV_LOG)]
        public static void LogDev(UnityEngine.LogType logType,
                                   object context, string channel,
                                   Func<string> msg, params object[] parameters)
        {
            // A null delegate is skipped. The delegate runs only for an active channel, so costly
            // message strings are never built for muted ones.
            if (!IsChannelActive(channel) || msg == null) return;
            RaiseLog(context, msg(), logType, parameters);
        }

        #endregion

        #region QA Logs
        //==============================================================================
        // QA Logs are for QA and are stripped from the build unless the
        // QA_LOG Scripting define symbol is set in Project Settings.

        [System.Diagnostics.Conditional(QA_LOG)]
        public static void LogQA (UnityEngine.LogType logType,
                                  object context, string channel,
                                  string msg, params object[] parameters)
        {
            if (!IsChannelActive(channel)) return;

            RaiseLog(context, msg, logType, parameters);
        }
        
        [System.Diagnostics.Conditional(QA_LOG)]
        public static void LogQA(LogType logType,
            object context, string channel,
            Func<string> msg, params object[] parameters)
        {
            if (!IsChannelActive(channel) || msg == null) return;
            RaiseLog(context, msg(), logType, parameters);
        }

        [System.Diagnostics.Conditional(QA_LOG)]
        public static void LogQA(object context, string channel, string msg, params object[] parameters)
        {
     
        }

        [System.Diagnostics.Conditional(QA_LOG)]
        public static void LogQA(object context, string channel, Func<string> msg, params object[] parameters)
        {
   
        }
        #endregion

        #region Prod Logs
        //==============================================================================
        // enabled by scripting define symbol "PROD_LOG"

        [System.Diagnostics.Conditional(PROD_LOG)]
        public static void LogProd(UnityEngine.LogType logType,
                                   object context, string channel,
                                   string msg, params object[] parameters)
        {
            if (!IsChannelActive(channel)) return;

            RaiseLog(context, msg, logType, parameters);
        }

        [System.Diagnostics.Conditional(PROD_LOG)]
        public static void LogProd(UnityEngine.LogType logType,
                                   object context, string channel,
                                   Func<string> msg, params object[] parameters)
        {
            if (!IsChannelActive(channel) || msg == null) return;
            RaiseLog(context, msg(), logType, parameters);
        }
        
        [System.Diagnostics.Conditional(PROD_LOG)]
        public static void LogProd(object context, string channel, string msg, params object[] parameters)
        {
     
        }
        
        [System.Diagnostics.Conditional(PROD_LOG)]
        public static void LogProd(object context, string channel, Func<string> msg, params object[] parameters)
        {
   
        }
        #endregion
        
        #region EditorLogs
        //==============================================================================
        // Logs at Editor Console
        // enabled by scripting define symbol "EDITOR_LOG"
        
        [System.Diagnostics.Conditional(EDITOR_LOG)]
        public static void LogEditor(UnityEngine.LogType logType,
            object context, string channel,
            string msg, params object[] parameters)
        {
            // Output goes to RaiseEditorLog rather than RaiseLog, so it lands in the Unity console
            // instead of going through Log.
            if (!IsChannelActive(channel)) return;

            RaiseEditorLog(context, msg, logType, parameters);
        }

        [System.Diagnostics.Conditional(EDITOR_LOG)]
        public static void LogEditor(UnityEngine.LogType logType,
            object context, string channel,
            Func<string> msg, params object[] parameters)
        {
            if (!IsChannelActive(channel) || msg == null) return;
            RaiseEditorLog(context, msg(), logType, parameters);
        }
        
        [System.Diagnostics.Conditional(EDITOR_LOG)]
        public static void LogEditor(object context, string channel, string msg, params object[] parameters)
        {
     
        }

        [System.Diagnostics.Conditional(EDITOR_LOG)]
        public static void LogEditor(object context, string channel, Func<string> msg, params object[] parameters)
        {
   
        }

        #endregion
        
        #region allways on logs
        //==============================================================================
        // LogError runs in every build, use sparsely.

        public static void LogError(object context, string msg, params object[] parameters)
        {
            // There is no Conditional attribute and no channel check, so this call stays in every
            // build and always reaches Log.Error.
            RaiseLog(context, msg, LogType.Error, parameters);
        }

        private static void RaiseLog(object context, string msg, LogType logType = LogType.Log, params object[] parameters)
        {
            // Warning and Error map to Log.Warn and Log.Error. Every other LogType, Assert and
            // Exception included, falls through to Log.Debug.
            switch (logType)
            {
                case LogType.Warning:
                    Log.Warn(context, msg, parameters);
                    break;
                case LogType.Error:
                    Log.Error(context, msg, parameters);
                    break;
                default:
                    Log.Debug(context, msg, parameters);
                    break;
            }
        }

        
        private static void RaiseEditorLog(object context, string msg, LogType logType = LogType.Log, params object[] parameters)
        {
            switch (logType)
            {
                case LogType.Warning:
                    // The cast gives null for a context that is not a Unity object, and the
                    // console entry then has no object to highlight.
                    Debug.LogWarning(msg, context as UnityEngine.Object);
                    break;
                case LogType.Error:
                    Debug.LogError(msg, context as UnityEngine.Object);
                    break;
                default:
                    Debug.Log(msg, context as UnityEngine.Object);
                    break;
            }
        }

        public static void TestResultRenderer()
        {
            
        }

        #endregion
    }
}
