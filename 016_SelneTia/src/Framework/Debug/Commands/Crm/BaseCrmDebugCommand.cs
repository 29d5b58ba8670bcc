/*
 * Loads a debug CRM JSON file from streaming assets in a coroutine, parses it into an ICrm and
 * hands the result back through a promise that subclasses chain on.
 */
namespace SelneTia.Framework.Debug.Commands.Crm
{
    using System.Collections;
    using System.IO;
    using CodeTitans.JSon;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using UnityEngine;

    /// <summary>
    /// Base class for crm data debug commands
    /// </summary>
    public class BaseCrmDebugCommand : DebugBehaviour
    {
        protected IPromise<ICrm> Load(string type)
        {
            // For type "coins" this reads <streamingAssetsPath>/Debug/Crm/coins.json.
            string path = Path.Combine(Application.streamingAssetsPath, string.Format("Debug/Crm/{0}.json", type));

            var promise = new Promise<ICrm>();

            // The promise is returned before loading finishes and is dispatched at the end of the
            // coroutine.
            StartCoroutine(LoadData(path, promise));

            return promise;
        }

        private IEnumerator LoadData(string path, IPromise<ICrm> deferred)
        {
            var loader = new WWW(path);

            while (!loader.isDone)
            {
                yield return loader;
            }

            IJSonObject data = new JSonReader().ReadAsJSonObject(loader.text);

            deferred.Dispatch(Factory<ICrm>.Parse(data));
        }
    }
}
