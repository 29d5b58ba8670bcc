using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
	public partial class FilledImageLayoutGroup
	{
		/// <summary>
		/// Makes one piece a filled image along the bar's direction, from the bar's origin, and
		/// sizes it through its layout element.
		/// </summary>
		private void SetupImageObject(Image image, bool isCenter)
		{
			if (image == null)
			{
				return;
			}

			image.type = Image.Type.Filled;
			image.fillMethod = IsHorizontal ? Image.FillMethod.Horizontal : Image.FillMethod.Vertical;
			image.fillOrigin = IsHorizontal ? (int)_originHorizontal : (int)_originVertical;
			SetupLayoutElement(image, isCenter);
		}
	}
}
