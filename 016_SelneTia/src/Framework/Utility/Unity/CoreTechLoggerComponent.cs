/*
 * Registers the application's log targets with the shared Logger just once, whether it is called
 * from this component's Awake or directly at startup. It also turns off verbose scheduler logging.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Logging;
using UnityEngine;
using Logger = SelneTia.CyleBex.Core.Logging.Logger;

namespace SelneTia.Framework.Utility.Unity
{
	public class CoreTechLoggerComponent : MonoBehaviour
	{
		private static bool _isInitialized;

		/// <summary>
		/// Wake up thyself.
		/// </summary>
		public void Awake()
		{
			StartupLogger();
		}

		/// <summary>
		/// Startup the logger.
		/// </summary>
		public static void StartupLogger()
		{
			// The static flag makes repeat calls do nothing, so targets are never added twice.
			if (_isInitialized)
			{
				return;
			}

			Logger.Instance.AddLogTarget( new ConsoleLogTarget() );
			Logger.Instance.AddLogTarget( new NativeLogTarget() );
			Logger.Instance.AddLogTarget( BufferedLogTarget.Instance );
			Logger.Instance.AddLogTarget( new SelneTia.CyleBex.Integration.Logging.AtlasErrorLogTarget() );

			Scheduler.VerboseLog = false;

			_isInitialized = true;
		}
	}
}
