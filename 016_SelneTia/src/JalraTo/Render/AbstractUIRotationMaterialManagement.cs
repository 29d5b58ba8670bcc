/*
 * Base for components that write a rotation center into a UI element's material. Start calls the
 * subclass's SetCenter, which passes a center to SetMaterialCenter. ExecuteInEditMode makes this
 * run in the editor too.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace SelneTia.JalraTo.Render
{
    [ExecuteInEditMode]
    public abstract class AbstractUIRotationMaterialManagement<T> : MonoBehaviour, IUIRotationMaterialManagement
        where T : UIBehaviour
    {
        private const string _rotationCenterPropertyName = "_RotationCenter";

        /// <summary>
        /// Fetched once with GetComponent and then cached.
        /// </summary>
        protected T UIComponent
        {
            get
            {
                if (this._uiComponent == null)
                {
                    this._uiComponent = this.GetComponent<T>();
                }

                return this._uiComponent;
            }
        }

        private T _uiComponent;

        #region Updatables
        private void Start()
        {
            this.SetCenter();
        }

        private void OnEnable()
        {
            
        }
        #endregion

        #region Public Methods
        public abstract void SetCenter();
        #endregion

        #region Protected Methods
        protected void SetMaterialCenter(Vector2 center)
        {
            // The Vector2 is widened to a Vector4 with z and w set to 0.
            this.Material.SetVector(_rotationCenterPropertyName, center);
        }

        protected abstract Material Material { get; }
        #endregion
    }
}
