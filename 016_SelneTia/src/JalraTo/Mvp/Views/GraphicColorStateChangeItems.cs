namespace SelneTia.JalraTo.Mvp.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Graphic color state change items.
    /// </summary>
    [Serializable]
    public class GraphicColorStateChangeItems : IStateChangeitem
    {
        #region Editor References

        /// <summary>
        /// The elements to apply color property.
        /// </summary>
        [SerializeField]
        private Graphic[] Elements;

        /// <summary>
        /// The Target color.
        /// </summary>
        [SerializeField]
        private Color Color;

        #endregion Editor References

        /// <summary>
        /// Apply color state.
        /// </summary>
        public void Apply()
        {
            // Every graphic gets the same Color, so one entry holds a single colour.
            foreach (var element in Elements)
            {
                element.color = Color;
            }
        }
    }
}
