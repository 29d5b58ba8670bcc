/*
 * Base for components that check whether a UI graphic uses an ETC1 texture and that look up ETC1
 * shader variants. Awake calls the subclass's Refresh. Found shaders are cached in a static
 * dictionary shared by every instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Render
{
    public abstract class ETC1ShaderSwapper : MonoBehaviour
    {
        public static Dictionary<string, Shader> ETC1Shaders = new Dictionary<string, Shader>();

        public abstract void Refresh();

        public static bool IsUsingETC1 (Image image)
        {
            if (image.overrideSprite == null)
                return false;

            return IsETC1(image.overrideSprite.texture);
        }

        public static bool IsUsingETC1 (Graphic gfx)
        {
            if (gfx.mainTexture == null)
                return false;

            return IsETC1(gfx.mainTexture);
        }

        public static bool IsETC1 (Texture texture)
        {
            if (texture == null)
            {
                return false;
            }

            // Only a Texture2D can report its format; any other texture type counts as not ETC1.
            Texture2D tex = (texture as Texture2D);
            if (tex == null)
            {
                return false;
            }
            TextureFormat format = tex.format;
            return format == TextureFormat.ETC_RGB4;
        }

        public static Shader GetETC1ShaderVariant (string shaderName)
        {
            Shader shader;

            if (!ETC1Shaders.TryGetValue(shaderName, out shader))
            {
                // The variant name is the given name with "ETC1" appended, so "UI/Default" becomes
                // "UI/DefaultETC1".
                string etc1Name = shaderName + "ETC1";
                shader = Shader.Find (etc1Name);

                // Only found shaders are cached, so a missing variant is searched for again on
                // every call and null is returned.
                if (shader != null)
                {
                    ETC1Shaders.Add(shaderName, shader);
                }
            }

            return shader;
        }

        protected void ChangeShaderInMaterial (Material material)
        {
        }

        private void Awake()
        {
            Refresh();
        }
    }
}
