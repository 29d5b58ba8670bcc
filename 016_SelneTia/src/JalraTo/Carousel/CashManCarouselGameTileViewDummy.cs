/*
 * Placeholder game tile that marks itself as TileType.Game in Awake. Each overridden tile
 * callback, including pointer handling, status updates, downloads and triggers, does nothing.
 */
using SelneTia.JalraTo.Animation;
using SelneTia.JalraTo.Consts;
using SelneTia.JalraTo.Data;
using SelneTia.JalraTo.Facebook;
using SelneTia.JalraTo.Load.Downloadables.Other;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Carousel
{
    public class CashManCarouselGameTileViewDummy : CashManCarouselBaseTileView
    {
        /// <summary>
        /// Set in Awake, which Unity runs before Start, so the type is already in place when later
        /// setup reads it.
        /// </summary>
        private void Awake()
        {
            _type = TileType.Game;
        }

        /// <summary>
        /// Link setup reduces to the empty SetupInteractiveArea.
        /// </summary>
        public override void SetupLinks()
        {
            SetupInteractiveArea();
        }

        public override void TilePressedCallback()
        {
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            
        }

        private void SetupInteractiveArea()
        {
        }

        public override void InitializeDownloadableGraphics()
        {
        }

        public override void UpdateStatus(bool forceUpdate)
        {
        }

        public override void ActivateTrigger(SelneTia.JalraTo.Carousel.Generic.CarouselTileTriggerType id)
        {
        }
    }
}
