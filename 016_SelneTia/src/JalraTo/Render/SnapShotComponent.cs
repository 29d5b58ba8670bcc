/// <summary>
/// Snap shot component class to take a snapshot of main camera
/// </summary>
namespace SelneTia.JalraTo.Render
{
    using System;
    using System.Collections;
    using Utilities;
    using Utilities.CoroutineScheduler;
    using UnityEngine;
    using UnityEngine.UI;

    public class SnapShotComponent : MonoBehaviour
    {
        public const int Lobby3DLayerNumber = 9;

        [SerializeField]
        private Camera _currentCamera;
        /// <summary>
        /// Culling mask, depth and clear flags captured in `Awake`. `RestoreCameraParameter` writes
        /// them back after each snapshot or layer-only render.
        /// </summary>
        private int _originalCullingMask;

        /// <summary>
        /// The _canvas.
        /// </summary>
        [SerializeField]
        private Canvas _canvas;
        private float _originalCameraRenderOrder = 1;
        /// <summary>
        /// Static, so it is shared by every instance. Each `Awake` overwrites it with its own raw
        /// image, and `SetFullScreen` and `ResetCanvas` act on the most recently created one.
        /// </summary>
        private static RectTransform _rectTransform;

        /// <summary>
        /// The _image.
        /// </summary>
        [SerializeField]
        private RawImage _image;
        private RenderTexture _renderTexture;

        /// <summary>
        /// Set by `Setup` to the given size times `_textureScaleLevel`, floored. Example: a 1920 x
        /// 1080 screen at scale 1 gives a 1920 x 1080 texture.
        /// </summary>
        private int _textureWidth = 256;
        private int _textureHeight = 256;
        private RenderTextureFormat _rtFormat;
        private FilterMode _rtFilterMode;
        private int _rtDepth;
        private CameraClearFlags _originalCameraClearFlags;

        /// <summary>
        /// Filled only when `_createATexture` is set. The snapshot's pixels are then copied here
        /// and the raw image shows this texture instead of the render texture.
        /// </summary>
        public Texture2D _texture;

        public event Action<bool> OnActivate;

        /// <summary>
        /// Seconds waited before each delayed step. Exactly zero runs the step at once, without
        /// waiting for a frame.
        /// </summary>
        public float TimeDelay;
        private float _textureScaleLevel = 1;

        /// <summary>
        /// When true, `RenderToImage` also copies each snapshot into `_texture`.
        /// </summary>
        private bool _createATexture;
        /// <summary>
        /// When false, `Setup` leaves the stored size unchanged. `Activate`, `ActivateOnLayer` and
        /// `DeactivateOnLayer` then only run their callbacks.
        /// </summary>
        private bool _snapEnabled = true;
        /// <summary>
        /// Holds the value passed to the last full `Activate`. While true, another `Activate(true)`
        /// and the layer methods go straight to their callbacks, and the camera stays disabled
        /// after the snapshot is shown.
        /// </summary>
        private bool _renderingDisabled;

        /// <summary>
        /// Builds a hidden canvas as a sibling of this object, holding a raw image that will show
        /// the snapshot. It records the camera's original settings and sizes the texture to the
        /// screen. A camera must be assigned or found among the children, or reading its settings
        /// throws.
        /// </summary>
        private void Awake()
        {
            // create canvas to be parent of raw image(we need it to get full screen)
            GameObject canvasGameObject = new GameObject("Canvas");
            canvasGameObject.transform.parent = transform.parent;

            // initialize canvas
            _canvas = canvasGameObject.AddComponent<Canvas>();
            _canvas.renderMode = RenderMode.ScreenSpaceCamera;
            // Sorting order -1 and disabled; the canvas is enabled only while a snapshot is shown.
            _canvas.sortingOrder = -1;
            _canvas.enabled = false;

            // create rawimage as child of canvas
            GameObject rawImageGameObject = new GameObject("RenderToTextureImage");
            rawImageGameObject.transform.parent = _canvas.gameObject.transform;

            // initialize raw image
            _rectTransform = rawImageGameObject.AddComponent<RectTransform>();
            rawImageGameObject.AddComponent<CanvasRenderer>();
            _image = rawImageGameObject.AddComponent<RawImage>();

            if (_currentCamera == null)
            {
                // Fallback to the first camera in this object or its children when none is
                // serialized.
                _currentCamera = GetComponentInChildren<Camera>();
            }

            _originalCameraClearFlags = _currentCamera.clearFlags;
            _originalCameraRenderOrder = _currentCamera.depth;
            _originalCullingMask = _currentCamera.cullingMask;

            // assign camera to canvas
            _canvas.worldCamera = _currentCamera;

            // While idle the canvas is on the `Carousel3D` layer with this camera as its world
            // camera. `Activate(true)` moves it to the `UI` layer under the main camera, and
            // `Activate(false)` moves it back.
            _canvas.gameObject.layer = LayerMask.NameToLayer("Carousel3D");

            SetFullScreen();

            // initialize
            Setup(Screen.width, Screen.height, 24, RenderTextureFormat.Default, FilterMode.Point);
        }

        /// <summary>
        /// Only stores the size, depth, format and filter for the next render texture. The texture
        /// itself is created later by `CreateRenderToTexture`.
        /// </summary>
        public void Setup(int width, int height, int depth = 24, RenderTextureFormat format = RenderTextureFormat.Default, FilterMode filterMode = FilterMode.Point)
        {
            if (!_snapEnabled) return;

            _textureWidth = Mathf.FloorToInt(width * _textureScaleLevel);
            _textureHeight = Mathf.FloorToInt(height * _textureScaleLevel);

            _rtDepth = depth;
            _rtFormat = format;
            _rtFilterMode = filterMode;
        }

        /// <summary>
        /// Destroys any earlier render texture and creates a fresh one from the stored size, depth,
        /// format and filter. Each snapshot therefore renders into a new texture.
        /// </summary>
        private void CreateRenderToTexture()
        {
            // create render texture
            if (_renderTexture != null)
            {
                Destroy(_renderTexture);
            }
            _renderTexture = new RenderTexture(_textureWidth, _textureHeight, _rtDepth, _rtFormat);

            // Create extra texture if asked for
            if (_createATexture)
            {
                _texture = new Texture2D(_textureWidth, _textureHeight);
            }

            // Set render texture filter mode
            _renderTexture.filterMode = _rtFilterMode;

            // create rt object
            _renderTexture.Create();
        }

        private void DestroyRenderToTexture()
        {
            Destroy(_renderTexture);
            _renderTexture = null;

            System.GC.Collect();
        }

        /// <summary>
        /// Renders the camera once into a new render texture and points the raw image at the
        /// result. With `_createATexture` set, the pixels are read back into `_texture` through the
        /// active render texture, and the image shows that copy instead.
        /// </summary>
        private void RenderToImage()
        {
            CreateRenderToTexture();

            // assign texture to the target texture of the camera, so it renders into the raw image
            _currentCamera.targetTexture = _renderTexture;

            // if we want to create an extra texture from the RenderTexture
            if (_createATexture)
            {
                // save the current active RenderTexture
                RenderTexture oldActive = RenderTexture.active;

                // set the RenderTexture being rendered to
                RenderTexture.active = _renderTexture;

                // force render from  camera
                _currentCamera.Render();

                // read in render texture into texture2d object
                _texture.ReadPixels(new Rect(0, 0, _currentCamera.targetTexture.width, _currentCamera.targetTexture.height), 0, 0);

                // apply pixels to texture2d object
                _texture.Apply(false, true);

                // assign texture to raw image target
                if (_image.texture == null || _image.texture != _texture)
                {
                    _image.texture = _texture;
                }

                // reset to old RenderTexture - this will disable rendering into the texture
                RenderTexture.active = oldActive;
            }
            else
            {
                // The camera's target texture stays set after this branch. `Activate(true)` leaves
                // it set and disables the camera, while `ActivateOnLayer` clears it right after.
                _currentCamera.Render();
                _image.texture = _renderTexture;
            }
        }

        private void SafeTriggerAction(Action callbackAction)
        {
            if (callbackAction != null)
            {
                callbackAction();
            }
        }

        private void SafeTriggerActivation(bool value)
        {
            if (OnActivate != null)
            {
                OnActivate(value);
            }
        }

        /// <summary>
        /// `true` freezes the view: after the delays the camera renders once into the raw image,
        /// the canvas moves under the main camera on the `UI` layer, and this camera is disabled.
        /// `false` releases the texture, hides the image and canvas, returns the canvas to this
        /// camera and enables the camera again. The callback and `OnActivate` fire after this work,
        /// or at once when snapshots are off or when `true` arrives while already active.
        /// </summary>
        public void Activate(bool value, Action callbackAction)
        {
            // if you do not want to use snap reactivate in settings
            if ((!_snapEnabled) || (value && _renderingDisabled))
            {
                SafeTriggerAction(callbackAction);
                SafeTriggerActivation(value);

                return;
            }
            // Set immediately rather than after the delay. A second `Activate(true)` arriving
            // during the wait therefore returns at once, and its callback runs before the first
            // snapshot is shown.
            _renderingDisabled = value;

            // activate
            if (value)
            {
                // The wait is `TimeDelay` here plus `TimeDelay` again inside
                // `RestoreCameraParameter`, each followed by an end-of-frame wait. Example:
                // `TimeDelay` 0.25 gives at least 0.5 seconds before `RenderToImage`.
                ExecuteFunction(TimeDelay, () =>
                {
                    RestoreCameraParameter(() =>
                    {
                        RenderToImage();
                        _canvas.enabled = true;
                        _image.enabled = true;
                        _currentCamera.enabled = !_renderingDisabled;
                        _canvas.worldCamera = Camera.main;
                        _canvas.gameObject.layer = LayerMask.NameToLayer("UI");

                        SetFullScreen();

                        SafeTriggerAction(callbackAction);
                        SafeTriggerActivation(value);
                    });
                });
            }
            else
            {
                ExecuteFunction(TimeDelay, () =>
                {
                    RestoreCameraParameter(() =>
                    {
                        DestroyRenderToTexture();
                        _image.enabled = false;
                        _canvas.enabled = false;
                        _currentCamera.enabled = !_renderingDisabled;
                        _canvas.worldCamera = _currentCamera;

                        _canvas.gameObject.layer = LayerMask.NameToLayer("Carousel3D");
                        ResetCanvas();

                        SafeTriggerAction(callbackAction);
                        SafeTriggerActivation(value);
                    });
                });
            }

        }

        /// <summary>
        /// Detaches the render target at once. After the delay it writes back the culling mask,
        /// depth and clear flags saved in `Awake`, which also undoes `ActivateOnLayer`'s changes,
        /// and then runs the callback.
        /// </summary>
        private void RestoreCameraParameter(Action callback)
        {
            _currentCamera.targetTexture = null;

            ExecuteFunction(TimeDelay, () =>
            {
                _currentCamera.cullingMask = _originalCullingMask;
                _currentCamera.depth = _originalCameraRenderOrder;
                _currentCamera.clearFlags = _originalCameraClearFlags;

                if (callback != null)
                {
                    callback();
                }

            });
        }

        /// <summary>
        /// Renders a snapshot of every layer except the given one into the raw image. It then sets
        /// the camera to draw only that layer, at one below the main camera's depth and clearing
        /// depth only. The snapshot is not rendered while a full `Activate(true)` is in effect.
        /// </summary>
        public void ActivateOnLayer(int layer, Action callback)
        {
            // if you do not want to use snap reactivate in settings
            if (!_snapEnabled || _renderingDisabled)
            {
                SafeTriggerAction(callback);
                return;
            }

            // remove rendering of layer
            _currentCamera.cullingMask = _originalCullingMask ^ (1 << layer);

            ExecuteFunction(TimeDelay, () =>
            {
                RenderToImage();

                // Clearing the target after the one-off render makes the camera draw to the screen
                // again, now with only the given layer.
                _currentCamera.targetTexture = null;
                _currentCamera.depth = Camera.main.depth - 1;
                _currentCamera.cullingMask = 1 << layer;
                _currentCamera.clearFlags = CameraClearFlags.Depth;

                _canvas.enabled = true;
                _image.enabled = true;

                SetFullScreen();

                _currentCamera.enabled = !_renderingDisabled;

                SafeTriggerAction(callback);
            });
        }

        /// <summary>
        /// Undoes `ActivateOnLayer` through `Activate(false)`, which restores the saved camera
        /// settings, releases the texture and hides the canvas.
        /// </summary>
        public void DeactivateOnLayer(Action callback)
        {
            // if you do not want to use snap reactivate in settings
            if (!_snapEnabled || _renderingDisabled)
            {
                SafeTriggerAction(callback);
                return;
            }

            //restore camera
            Activate(false, callback);
        }

        /// <summary>
        /// Acts on the static `_rectTransform`, the raw image of the most recently awakened
        /// instance.
        /// </summary>
        private static void ResetCanvas()
        {
            _rectTransform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Anchors at (0,0) and (1,1) with a zero size delta and zero offsets make the raw image
        /// fill its parent canvas exactly.
        /// </summary>
        private static void SetFullScreen()
        {
            _rectTransform.rotation = Quaternion.identity;

            _rectTransform.sizeDelta = Vector2.zero;
            _rectTransform.anchorMin = new Vector2(0, 0);
            _rectTransform.anchorMax = new Vector2(1, 1);
            _rectTransform.localPosition = Vector3.zero;
            _rectTransform.anchoredPosition = Vector2.zero;

            ResetCanvas();
        }

        /// <summary>
        /// Runs the callback at once only when `time` is exactly 0. Any other value goes through
        /// the lobby coroutine group, and a negative value skips the seconds wait but still waits
        /// for end of frame.
        /// </summary>
        private void ExecuteFunction(float time, Action callback)
        {
            if (time == 0)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            CoroutineScheduler.Instance.RunCoroutine(
                WaitingSeconds(time,callback),
                CoroutineScheduler.CoroutineGroupType.LobbyGroup,
                null,
                null);
        }

        private IEnumerator WaitingSeconds(float time, Action callback)
        {
            // let it do it's thing outside of update and make sure we hit above a frame or more
            if (time > 0)
            {
                yield return new WaitForSeconds(time);
            }

            // The callback runs after the frame's cameras and GUI have rendered, so camera changes
            // made before the wait have taken effect.
            yield return new WaitForEndOfFrame();
            if (callback != null)
            {
                callback();
            }
        }
    }
}
