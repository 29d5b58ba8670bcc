/*
 * Finds the lobby and high-roller showcase presenters beneath a carousel container and returns one
 * of them on request. Initialize must run before either property or GetGameShowCasePresenter is
 * read; it rejects a null container and looks up each presenter once.
 */
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Utilities.HierarchyTraversal;
using System;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{

    public class TransitionCarouselContainer
    {
        private GameObject _carouselContainer;
        private const string LobbyInstanceName = "View_Carousel_Lobby(Clone)";
        private const string HiRollerInstanceName = "View_Carousel_HiRoller(Clone)";

        public TransitionCarouselContainer()
        {

        }

        public GameShowCaseLobbyPresenter DefaultLobbyShowCasePresenter { get; private set; }

        public GameShowCaseHiRollerPresenter HiLimitRoomShowCasePresenter { get; private set; }

        public void Initialize(GameObject carouselContainer)
        {
            if (carouselContainer == null)
            {
                throw new ArgumentNullException("carouselContainer");
            } 
            _carouselContainer = carouselContainer;
            DefaultLobbyShowCasePresenter = GetShowCasePresenter<GameShowCaseLobbyPresenter>(LobbyInstanceName);
            HiLimitRoomShowCasePresenter = GetShowCasePresenter<GameShowCaseHiRollerPresenter>(HiRollerInstanceName);
        }

        /// <summary>
        /// Returns the lobby presenter unless hiroller is true; either one may be null when no
        /// matching child was found.
        /// </summary>
        public GameShowCasePresenter GetGameShowCasePresenter(bool hiroller)
        {
            GameShowCasePresenter carouselPresenter = DefaultLobbyShowCasePresenter;
            if (hiroller)
            {
                carouselPresenter = HiLimitRoomShowCasePresenter;
            }
            return carouselPresenter;
        }

        /// <summary>
        /// Matches by component type alone and returns the first active T under the container;
        /// carouselName does not affect the result.
        /// </summary>
        T GetShowCasePresenter<T>(string carouselName) where T : GameShowCasePresenter
        {
            return _carouselContainer.GetComponentInChildren<T>();
        }
    }
}
