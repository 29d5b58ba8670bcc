namespace SelneTia.JalraTo.Mvp.Views
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The scroll list contoller.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollListContoller : MonoBehaviour
    {
        #region Fields

        private ScrollRect _scrollRect;
        private RectTransform _scrollRectTransform;
        private HorizontalOrVerticalLayoutGroup _contentLayoutGroup;
        private Vector2 _contentDefaultPosition = Vector2.zero;

        #endregion Fields

        /// <summary>
        /// Gets or sets a value indicating whether this instance is application in portrait.
        /// </summary>
        /// <value><c>true</c> if this instance is application in portrait; otherwise, <c>false</c>.</value>
        private bool IsApplicationInPortrait { get; set; }

        private int LandscapeNumberOfMinElementToResetPosition { get; set; }

        private int PortraitNumberOfMinElementToResetPosition { get; set; }

        #region Properties

        /// <summary>
        /// Container ScrollRect.
        /// </summary>
        public ScrollRect ScrollRect => _scrollRect
            ? _scrollRect
            : _scrollRect = GetComponent<ScrollRect>();

        /// <summary>
        /// Content Rect.
        /// </summary>
        public RectTransform ContainerRectTransform => ScrollRect.content;

        /// <summary>
        /// Container ScrollRect Transform reference.
        /// </summary>
        public RectTransform ScrollRectTransform => _scrollRectTransform
            ? _scrollRectTransform
            : _scrollRectTransform = ScrollRect.GetComponent<RectTransform>();

        /// <summary>
        /// Containers ScrollRect normalized position.
        /// </summary>
        public Vector2 NormalizedPosition => _scrollRect.normalizedPosition;

        /// <summary>
        /// Containers ScrollRect Interactive status.
        /// </summary>
        public bool Interactable
        {
            get { return ScrollRect != null && ScrollRect.enabled; }
            set
            {
                if (ScrollRect != null)
                {
                    ScrollRect.enabled = value;
                }
            }
        }

        /// <summary>
        /// The portrait or landscape threshold is chosen by the orientation given to Init.
        /// </summary>
        public int NumberOfMinElementToResetPosition =>
            !IsApplicationInPortrait ? LandscapeNumberOfMinElementToResetPosition : PortraitNumberOfMinElementToResetPosition;

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Resets the scroll position.
        /// </summary>
        public void ResetScrollPosition()
        {
            // Only reset ScrollRect position when Items count is greater than NumberOfMinElementToResetPosition
            if (ContainerRectTransform.childCount > NumberOfMinElementToResetPosition)
            {
                // Lists at or under the threshold keep their centred layout and position.
                ZeroScrollPosition();
            }
        }

        /// <summary>
        /// Init.
        /// </summary>
        /// <param name="isApplicationInPortrait">if set to <c>true</c> Application is portrait.</param>
        /// <param name="landscapeNumberOfMinElementToResetPosition">LandscapeNumberOfMinElementToResetPosition</param>
        /// <param name="portraitNumberOfMinElementToResetPosition">PortraitNumberOfMinElementToResetPosition</param>
        public void Init(bool isApplicationInPortrait, int landscapeNumberOfMinElementToResetPosition = 4, int portraitNumberOfMinElementToResetPosition = 4)
        {
            IsApplicationInPortrait = isApplicationInPortrait;
            LandscapeNumberOfMinElementToResetPosition = landscapeNumberOfMinElementToResetPosition;
            PortraitNumberOfMinElementToResetPosition = portraitNumberOfMinElementToResetPosition;
            // The layout group is looked up by scroll direction: horizontal scrolling uses
            // HorizontalLayoutGroup, and any other uses VerticalLayoutGroup.
            _contentLayoutGroup = GetContentLayoutGroup();
        }

        /// <summary>
        /// Gets a content HorizontalOrVerticalLayoutGroup.
        /// </summary>
        /// <returns>HorizontalOrVerticalLayoutGroup reference.</returns>
        private HorizontalOrVerticalLayoutGroup GetContentLayoutGroup()
        {
            HorizontalOrVerticalLayoutGroup layoutGroup;

            if (ScrollRect.horizontal)
            {
                layoutGroup = ContainerRectTransform.GetComponent<HorizontalLayoutGroup>();
            }
            else
            {
                layoutGroup = ContainerRectTransform.GetComponent<VerticalLayoutGroup>();
            }

            return layoutGroup;
        }

        /// <summary>
        /// Zeros the scroll position.
        /// </summary>
        public void ZeroScrollPosition()
        {
            // The y value stored in SetupContainerLayout is kept, and only x goes back to 0.
            ContainerRectTransform.anchoredPosition = new Vector2(0, _contentDefaultPosition.y);
            // A vertical list goes to its top (normalized y 1), and a horizontal list goes to its
            // left (x 0).
            ScrollRect.normalizedPosition = !ScrollRect.horizontal ? Vector2.up : Vector2.zero;
        }

        /// <summary>
        /// Sets the scroll normalized position.
        /// </summary>
        /// <param name="normalizedScrollPosition">The normalized position.</param>
        public void SetScrollNormalizedPosition(float normalizedScrollPosition)
        {
            // For vertical lists the value is flipped, so 0 means top and 1 means bottom, as with
            // horizontal lists. For example, 0.25 becomes y 0.75.
            ScrollRect.normalizedPosition = !ScrollRect.horizontal ? new Vector2(0, 1 - normalizedScrollPosition) : new Vector2(normalizedScrollPosition, 0);
        }

        /// <summary>
        /// Enable touch movement.
        /// </summary>
        /// <param name="value">True if enable.</param>
        public void EnableScrollMovement(bool value)
        {
            if (ScrollRect != null)
            {
                // Any glide still running stops before the inertia settings change.
                ScrollRect.StopMovement();

                if (value)
                {
                    ScrollRect.inertia = true;
                    ScrollRect.decelerationRate = 0.135f;
                }
                else
                {
                    // A rate of 1 with inertia off stops the list the moment a drag ends.
                    ScrollRect.decelerationRate = 1.000f;
                    ScrollRect.inertia = false;
                }
            }
        }

        /// <summary>
        /// Cleanups the container.
        /// </summary>
        public void CleanupContainer()
        {
            if (ContainerRectTransform.childCount > 0)
            {
                // Children are destroyed from last to first, so the index stays valid as the list
                // is changed.
                for (var i = ContainerRectTransform.childCount - 1; i >= 0; i--)
                {
                    Destroy(ContainerRectTransform.GetChild(i).gameObject);
                }
            }
        }

        /// <summary>
        /// Setups the container layout.
        /// </summary>
        /// <param name="rewardsNumber">The rewards number.</param>
        public void SetupContainerLayout(int rewardsNumber)
        {
            // The position is stored before the pivot changes and is later used by
            // ZeroScrollPosition.
            _contentDefaultPosition = ContainerRectTransform.anchoredPosition;

            // Long lists start from the leading edge so they can scroll, and short lists are
            // centred.
            if (rewardsNumber > NumberOfMinElementToResetPosition)
            {
                if (ScrollRect.horizontal)
                {
                    ContainerRectTransform.pivot = new Vector2(0f, 0.5f);
                    _contentLayoutGroup.childAlignment = TextAnchor.MiddleLeft;
                }
                else
                {
                    ContainerRectTransform.pivot = new Vector2(0.5f, 1f);
                    _contentLayoutGroup.childAlignment = TextAnchor.UpperLeft;
                }
            }
            else
            {
                ContainerRectTransform.pivot = new Vector2(0.5f, 0.5f);
                _contentLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
            }

            // The layout is rebuilt now so that sizes are correct before items are added.
            LayoutRebuilder.ForceRebuildLayoutImmediate(ContainerRectTransform);
        }

        #endregion Public Methods
    }
}
