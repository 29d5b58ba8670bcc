/*
 * Supplies the canvas Facebook game object to the compiled loader, adding the component when it is
 * absent and attaching a new CanvasFacebook only if none is set yet.
 */
namespace Facebook.Unity.Canvas
{
    using UnityEngine;

    internal class CanvasFacebookLoader : FB.CompiledFacebookLoader
    {
        protected override FacebookGameObject FBGameObject
        {
            get
            {
                CanvasFacebookGameObject fbGameObject =
                    ComponentFactory.GetComponent<CanvasFacebookGameObject>(ComponentFactory.IfNotExist.AddNew);
                if (fbGameObject.Facebook == null)
                {
                    fbGameObject.Facebook = new CanvasFacebook();
                }

                return fbGameObject;
            }
        }
    }
}
