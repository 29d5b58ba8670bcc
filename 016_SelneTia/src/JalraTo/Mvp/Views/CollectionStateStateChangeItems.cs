namespace SelneTia.JalraTo.Mvp.Views
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Collection state change items.
    /// </summary>
    [Serializable]
    public class CollectionStateStateChangeItems : IStateChangeitem
    {
        #region Editor References

        /// <summary>
        /// The Apply Graphic Color items by state.
        /// </summary>
        [SerializeField]
        private GraphicColorStateChangeItems[] GraphicColorItems;

        /// <summary>
        /// The Apply Active items by state.
        /// </summary>
        [SerializeField]
        private GameObjectActiveStateStateChangeItems[] ActiveItems;

        #endregion Editor References

        /// <summary>
        /// Apply state change.
        /// </summary>
        public void Apply()
        {
            // Colours are applied before active states; both arrays come from serialized editor
            // data.
            Apply(GraphicColorItems);
            Apply(ActiveItems);
        }

        /// <summary>
        /// Apply state changes.
        /// </summary>
        /// <param name="items">The items.</param>
        private void Apply(IStateChangeitem[] items)
        {
            // A missing array or a null entry is skipped, so a partly filled inspector list still
            // applies the rest.
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        item.Apply();
                    }
                }
            }
        }
    }
}
