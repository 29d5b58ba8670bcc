/*
 * Base class for the Crm debug commands. Load reads a JSON file from streaming assets on a
 * coroutine and returns a promise, which is later dispatched with the ICrm parsed from that file.
 * Router is the data router that subclasses publish the result to.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using System.Collections;
    using System.IO;

    using CodeTitans.JSon;

    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Integration.Routing;

    using Framework.Debugging;
    using Framework.Utilities;

    using UnityEngine;

    using Utilities.CoroutineScheduler;

    using WWW = UnityEngine.WWW;

    public class BaseCrmDebugCommand : DebugCommand
    {
        protected IDataRouterService Router { get { return GetCoreTechContext().Router; } }

        protected IPromise<ICrm> Load(string type)
        {
            // Load from the streaming assets folder
            var path = Path.Combine(Application.streamingAssetsPath, $"Debug/Crm/{type}.json");
            // Returned before any loading happens. For type "coins" the path ends in
            // Debug/Crm/coins.json, and LoadData dispatches this promise later.
            var deferred = new Promise<ICrm>();

            // Start the loading process using a WWW class allowing us to load files from the streamingAssets Folder.
            SingletonBehaviour<CoroutineScheduler>.Instance.StartCoroutine(this.LoadData(path, deferred));

            return deferred;
        }

        private IEnumerator LoadData(string path, IPromise<ICrm> deferred)
        {
            var loader = new WWW(path);
            while (!loader.isDone) yield return loader;

            // Parses the whole downloaded text as one JSON object, and Factory<ICrm>.Parse turns
            // it into an ICrm.
            IJSonObject data = new JSonReader().ReadAsJSonObject(loader.text);

            deferred.Dispatch(Factory<ICrm>.Parse(data));
        }
    }
}
