/*
 * Describes a form-style LiveOps display: the image, frame and close-button settings held by its
 * base class plus a form type, its string form and a text-field height ratio.
 */
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions.Impl
{
    public class LiveOpsFormDisplayAction : LiveOpsImageDisplayAction, ILiveOpsFormDisplayAction
    {
        /// <summary>
        /// Image settings go straight to the base constructor; the other three values are stored as
        /// given, without checks.
        /// </summary>
        public LiveOpsFormDisplayAction(Texture image, bool isShowingFrame, bool isShowingCloseButton, int textFieldHeightRatio, FormType formType, string formTypeString) : base(image, isShowingFrame, isShowingCloseButton)
        {
            TextFieldHeightRatio = textFieldHeightRatio;
            FormType = formType;
            FormTypeString = formTypeString;
        }

        public int TextFieldHeightRatio { get; private set; }
        public FormType FormType { get; private set; }
        public string FormTypeString { get; private set; }
    }
}
