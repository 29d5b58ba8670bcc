namespace SelneTia.JalraTo.Mvp.Views
{
    using UnityEngine;

    /// <summary>
    /// Game object active change items.
    /// </summary>
    [System.Serializable]
    public class GameObjectActiveStateStateChangeItems : IStateChangeitem
    {
        #region Editor References

        /// <summary>
        /// The elements to  apply Active property.
        /// </summary>
        [SerializeField]
        private GameObject[] Elements;

        /// <summary>
        /// Active property State.
        /// </summary>
        [SerializeField]
        private bool Active;

        #endregion Editor References

        /// <summary>
        /// Apply active state.
        /// </summary>
        public void Apply()
        {
            // Every element gets the same Active value, so one entry holds a single target state.
            foreach (var element in Elements)
            {
                element.SetActive(Active);
            }
        }
    }
}
