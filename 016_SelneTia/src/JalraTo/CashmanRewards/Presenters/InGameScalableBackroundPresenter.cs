/*
 * Works out the screen margins around the game's canvas so a background can be scaled to fill
 * them. GameArea asks the game configuration model for a fresh canvas rectangle on every read, and
 * GameMargin turns that rectangle into a new MarginArea each time. MarginArea keeps margins in
 * pixels and can convert them to fractions of the screen size.
 */
using SelneTia.Framework.Mvp.Models.Game;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class InGameScalableBackroundPresenter : Mvp.Presenters.PresenterBehaviour
    {
        private IGameConfigurationModel GameConfigurationModel
        {
            get { return Locator.Get<IGameConfigurationModel>(); }
        }

        public Rect GameArea
        {
            // CreateCanvas runs on every read, so callers that need the area more than once should
            // keep the result.
            get { return GameConfigurationModel.CreateCanvas(); }
        }

        public MarginArea GameMargin
        {
            get
            {
                return new MarginArea(GameArea);
            }
        }

        public class MarginArea
        {
            public float Left;
            public float Right;
            public float Top;
            public float Bottom;

            public MarginArea(Rect gameArea)
            {
                // Left and top are the rectangle's origin. Right and bottom are the screen space
                // left past the rectangle, clamped to the range 0 to the screen size. For example,
                // on a 1920×1080 screen with x=160, y=0, w=1600, h=1080, this gives Left 160,
                // Right 160, Top 0 and Bottom 0.
                Left = gameArea.x;
                Top = gameArea.y;
                Right = Mathf.Clamp(Screen.width - gameArea.width - gameArea.x,0,Screen.width);
                Bottom = Mathf.Clamp(Screen.height - gameArea.height - gameArea.y,0,Screen.height);
            }

            public MarginArea(float left, float right, float top, float bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            public MarginArea ToScreenPercentage
            {
                get
                {
                    // Produces fractions from 0 to 1, not values out of 100. For example, a Left
                    // of 160 on a 1920-wide screen becomes about 0.083. The float fields make each
                    // division floating-point.
                    return new MarginArea(Left / Screen.width, Right / Screen.width, Top / Screen.height, Bottom / Screen.height);
                }
            }
        }
    }
}
