/*
 * Fills the rating box interface with a constructor and a ShowRatingBox method that both do
 * nothing, so showing the box has no effect.
 */
using UnityEngine;
 
namespace SelneTia.CyleBex.Infrastructure.OS
{
    public class RatingMessageBox : IRatingMessageBox
    {
        #region Constructors
        public RatingMessageBox ()
        {
            // NO-OP
        }
        #endregion
 
        #region Methods
        public void ShowRatingBox ()
        {
            // NO-OP
        }
        #endregion
    }
}
