/*
 * Extends the CRM image popup with a set of option buttons, one per entry in the presenter's data
 * source. The base image-button click is turned off and is wired only when the data source is
 * present but invalid. A chosen option is reported to the presenter by its position, and reward
 * animations start once the presenter's promise resolves. Disabling and listener removal also
 * reach every option button.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Presenters.Crms;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Crm
{
    public abstract class GenericCrmMultipleOptionsView<TPresenterType, TPresenterDataType> : GenericCrmImageView<TPresenterType>
        where TPresenterType : GenericCrmMultipleOptionsPresenter<TPresenterDataType>
    {
        [SerializeField] private GameObject _buttonPrefab;

        [SerializeField] private GameObject _targetsContainer;

        /// <summary>
        /// Holds the spawned option buttons in creation order, so a button's list index is the
        /// index sent to the presenter.
        /// </summary>
        private readonly List<Button> _imageButtons = new List<Button>();

        protected override void Awake()
        {
            base.Awake();
            Presenter.ButtonDataSource.AddListenerAndCallIt(OnButtonDataSource);
        }

        /// <summary>
        /// Left empty so the base OnEnable does not wire the image button.
        /// </summary>
        protected override void SubscribeToBackroundClick()
        {
 
        }

        /// <summary>
        /// A null data source creates nothing. A valid one spawns GetDataSourceCount buttons under
        /// the container, and each prefab needs a Button on its root.
        /// </summary>
        private void OnButtonDataSource(TPresenterDataType buttonDataSource)
        {
            if (buttonDataSource != null)
            {
                if (Presenter.IsDataSourceValid)
                {
                    int total = Presenter.GetDataSourceCount;
                    for (int i = 0; i < total; i++)
                    {
                        GameObject currentOption = Instantiate(_buttonPrefab, _targetsContainer.transform);

                        Button button = currentOption.GetComponent<Button>();

                        button.onClick.AddListener(() => OnButtonClicked(button));
                        
                        _imageButtons.Add(button);
                    }
                }
                else
                {
                    // Calls the base version directly because this class's override is empty.
                    base.SubscribeToBackroundClick();
                }
            }
        }

        /// <summary>
        /// Input is locked before the presenter is asked, and reward animations wait for its
        /// returned promise.
        /// </summary>
        private void OnButtonClicked(Button button)
        {
            RemoveAllListeners();
            DisableInteraction();
            var clickedIndex = _imageButtons.IndexOf(button);
            Presenter.ClickedButtonWithIndex(clickedIndex).Then(() => 
            { 
                RunRequiredRewardAnimations();
            });
        }
        
        protected override void DisableInteraction()
        {
            base.DisableInteraction();
            
            _imageButtons.ForEach(button =>
            {
                button.interactable = false;
            });
        }
        
        protected override void RemoveAllListeners()
        {
            base.RemoveAllListeners();

            _imageButtons.ForEach(button =>
            {
                button.onClick.RemoveAllListeners();
            });
        }
    }
}
