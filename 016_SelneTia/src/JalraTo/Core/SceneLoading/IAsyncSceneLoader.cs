using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Core.SceneLoading
{
    /// <summary>
    /// Loads a scene by its asset path; the promise settles when the load ends.
    /// </summary>
    public interface IAsyncSceneLoader
    {
        IPromise LoadScene(string scene, bool additive = true, bool asyncronous = true);
    }
}
