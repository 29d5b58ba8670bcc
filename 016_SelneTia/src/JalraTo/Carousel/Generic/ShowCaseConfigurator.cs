/*
 * Chooses carousel layout settings for the current screen shape and applies them to a showcase
 * behaviour. On enable, the screen width and height become an orientation-independent ratio of at
 * least 1. That ratio is matched within a small tolerance to 5:4, 4:3, 16:10 or 16:9, and
 * otherwise mapped to the nearest of those by absolute difference. The chosen ratio is stored, and
 * the store data is then set up with the showcase behaviour found on the same game object.
 * Configure later looks up the store entry for the stored ratio and copies its values onto a
 * behaviour, while the two-argument overload hands an explicit ratio to the store instead.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel.Generic
{
    /// <summary>
    /// Behaviour responsible for configuring different ShowCaseBehaviour properites for different aspect ratio setting
    /// </summary>
    /// <typeparam name="ShowCaseConfiguratorStoreDataType">Data that stores configuration for all apsect ratios</typeparam>
    /// <typeparam name="ShowCaseConfiguratorDataType">Data responsible for storing configuration for specyfic aspect ratio</typeparam>
    /// <typeparam name="ShowCaseBehaviourType">Carousel behaviour to configuare on aspect ratio change</typeparam>
    /// <typeparam name="CarouselSlotMediatorType">Carousel slot mediator behaviour used by Carousel</typeparam>
    /// <typeparam name="CarouselSlotType">Carousel slot behaviour</typeparam>
    /// <typeparam name="CaroselTileType">Carousel tile data type</typeparam>
    public class ShowCaseConfigurator<ShowCaseConfiguratorStoreDataType, ShowCaseConfiguratorDataType, ShowCaseBehaviourType, CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> :
        MonoBehaviour
            where ShowCaseConfiguratorStoreDataType :
                ShowCaseConfiguratorStoreData<ShowCaseConfiguratorDataType, ShowCaseBehaviourType, CarouselSlotMediatorType, CarouselSlotType, CaroselTileType>
            where ShowCaseConfiguratorDataType :
                ShowCaseConfiguratorData<ShowCaseBehaviourType, CarouselSlotMediatorType, CarouselSlotType, CaroselTileType>, new()
            where ShowCaseBehaviourType :
                ShowCaseBehaviour<CarouselSlotMediatorType, CarouselSlotType ,CaroselTileType>
             where CarouselSlotMediatorType :         
                CarouselSlotMediator<CarouselSlotType, CaroselTileType>
            where CarouselSlotType : 
                CarouselSlot<CaroselTileType> 
            where CaroselTileType :
                ICarouselTile 
    {
        private const float Aspect4by3Float = 4f/3f;
        private const float Aspect5by4Float = 5f/4f;
        private const float Aspect16by10Float = 16f/10f;
        private const float Aspect16by9Float = 16f/9f;
        /// <summary>
        /// Tolerance used by Approximately; at ±0.02 the bands around the four reference ratios
        /// (1.25, 1.333, 1.6, 1.778) do not overlap.
        /// </summary>
        private const float FloatError = 0.02f;

        /// <summary>
        /// Written only by GetAspectRatio in OnEnable; before that it holds the enum's default
        /// value, which is what Configure would look up.
        /// </summary>
        private ShowCaseConfiguratorAspetRatio _aspetRatio;
        public ShowCaseConfiguratorStoreDataType ShowCaseConfiguratorDatas;

        private ShowCaseBehaviourType _showCaseBehaviour;

        private float GameWidth
        {
            get
            {
                return Screen.width;
            }
        }

        private float GameHeight
        {
            get
            {
                return Screen.height;
            }
        }

        /// <summary>
        /// Safe, that means landscape orientation aspectRatio value from screen dimensions  
        /// </summary>
        private float SafeAspectRatio
        {
            get
            {
                // Divides the longer side by the shorter, so a 1080x1920 portrait screen and a
                // 1920x1080 landscape screen both give about 1.778.
                if (GameHeight > GameWidth)
                {
                    return GameHeight / GameWidth;
                }

                return GameWidth / GameHeight;
            }
        }

        public ShowCaseBehaviourType ShowCaseBehaviour
        {
            get
            {
                // Looked up from the same game object on first read, unless a value was assigned
                // through the setter.
                if (_showCaseBehaviour == null)
                {
                    _showCaseBehaviour = gameObject.GetComponent<ShowCaseBehaviourType>();
                }

                return _showCaseBehaviour;
            }

            set
            {
                _showCaseBehaviour = value;
            }
        }

        private void OnEnable()
        {
            // The ratio is determined before Setup, so any later Configure call reads the ratio of
            // the current screen.
            GetAspectRatio();
            ShowCaseConfiguratorDatas.Setup(ShowCaseBehaviour);
        }

        private bool Approximately(float value1, float value2)
        {
            // Inclusive band around value1, e.g. 1.32 and 1.35 both match 4:3 (1.333) while 1.36
            // does not.
            if (value2 >= (value1 - FloatError) && value2 <= (value1 + FloatError))
            {
                return true;
            }

            return false;
        }

        private void GetAspectRatio()
        {
            var aspetcRatioFloat = SafeAspectRatio;

            // Because the tolerance bands do not overlap, the order of these checks does not
            // change the result.
            if (Approximately(aspetcRatioFloat, Aspect5by4Float))
            {
                _aspetRatio = ShowCaseConfiguratorAspetRatio.Aspect5by4;
            }
            else if (Approximately(aspetcRatioFloat, Aspect4by3Float))
            {
                _aspetRatio = ShowCaseConfiguratorAspetRatio.Aspect4by3;
            }
            else if (Approximately(aspetcRatioFloat, Aspect16by10Float))
            {
                _aspetRatio = ShowCaseConfiguratorAspetRatio.Aspect16by10;
            }
            else if (Approximately(aspetcRatioFloat, Aspect16by9Float))
            {
                _aspetRatio = ShowCaseConfiguratorAspetRatio.Aspect16by9;
            }
            else
            {
                // Screens matching none of the four, such as 2:1 or 3:2, fall through to the
                // nearest-ratio search.
                _aspetRatio = GetNearestMaxRatio(aspetcRatioFloat);
            }
        }

        private ShowCaseConfiguratorAspetRatio GetNearestMaxRatio(float aspetcRatioFloat)
        {
            var floatError = Single.PositiveInfinity;
            var nearestRatioEnum = ShowCaseConfiguratorAspetRatio.AspectOthers;

            // Tries every enum value. A value that GetFloatValue maps to 0 has an error equal to
            // the ratio itself, which for any ratio of at least 1 exceeds the error of one of the
            // four reference ratios. Example: 2.0 gives errors 0.667, 0.75, 0.4 and 0.222, so 16:9
            // wins; 1.5 picks 16:10 at 0.1.
            foreach (ShowCaseConfiguratorAspetRatio item in Enum.GetValues(typeof(ShowCaseConfiguratorAspetRatio)))
            {
                float floatRatio = GetFloatValue(item);

                var error = Mathf.Abs(floatRatio - aspetcRatioFloat);
                // The strict comparison keeps the earlier enum value when two errors are equal.
                if (error < floatError)
                {
                    floatError = error;
                    nearestRatioEnum = item;

                }
            }

            return nearestRatioEnum;
        }

        public virtual void Configure(ShowCaseBehaviourType showCaseBehaviour)
        {
            // A null entry for the stored ratio leaves every property of the behaviour unchanged.
            var cashmanShowCaseData = ShowCaseConfiguratorDatas.GetData(_aspetRatio);

            if (cashmanShowCaseData != null)
            {
                showCaseBehaviour.OffsetSensibility = cashmanShowCaseData.OffsetSensibility;
                showCaseBehaviour.Width = cashmanShowCaseData.Width;
                showCaseBehaviour.Depth = cashmanShowCaseData.Depth;
                showCaseBehaviour.SlotAspectRatio = cashmanShowCaseData.SlotAspectRatio;
                showCaseBehaviour.TileHeight = cashmanShowCaseData.TileHeight;
                showCaseBehaviour.TileDepth = cashmanShowCaseData.TileDepth;
                showCaseBehaviour.TileDistance = cashmanShowCaseData.TileDistance;
                // The store's TweenTime feeds the behaviour's AnimationTweenTime.
                showCaseBehaviour.AnimationTweenTime = cashmanShowCaseData.TweenTime;
                showCaseBehaviour.LeftBorderOffset = cashmanShowCaseData.LeftBorderOffset;
                showCaseBehaviour.RightBorderOffset = cashmanShowCaseData.RightBorderOffset;
                showCaseBehaviour.InterpolationPositionSpeed = cashmanShowCaseData.InterpolationPositionSpeed;
                showCaseBehaviour.InterpolationPositionEnabled = cashmanShowCaseData.InterpolationPositionEnabled;
                
                showCaseBehaviour.InterpolationTranslationSpeed = cashmanShowCaseData.InterpolationTranslationSpeed;
                showCaseBehaviour.InterpolationTranslationEnabled = cashmanShowCaseData.InterpolationTranslationEnabled;
                showCaseBehaviour.DecelerationRate = cashmanShowCaseData.DecelerationRate;
                showCaseBehaviour.Inertia = cashmanShowCaseData.Inertia;
                showCaseBehaviour.MovementType = cashmanShowCaseData.MovementType;
            }
        }

        public void Configure(ShowCaseBehaviourType showCaseBehaviour, ShowCaseConfiguratorAspetRatio aspectRatioConfig)
        {
            // Ignores the detected ratio; the store applies the ratio given here.
            ShowCaseConfiguratorDatas.Configure(showCaseBehaviour, aspectRatioConfig);
        }

        public float GetFloatValue(ShowCaseConfiguratorAspetRatio enumRatio)
        {
            switch (enumRatio)
            {
                case ShowCaseConfiguratorAspetRatio.Aspect4by3:
                    return Aspect4by3Float;
                case ShowCaseConfiguratorAspetRatio.Aspect5by4:
                    return Aspect5by4Float;
                case ShowCaseConfiguratorAspetRatio.Aspect16by10:
                    return Aspect16by10Float;
                case ShowCaseConfiguratorAspetRatio.Aspect16by9:
                    return Aspect16by9Float;
            }

            // Any enum value other than the four reference ratios maps to 0.
            return 0f;
        }
    }
}
