/*
 * Sets a LayoutElement's widths from the character count of a TextMeshPro text, and recalculates
 * only when that count changes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ResizeBasedOnChars : MonoBehaviour {

	public TextMeshProUGUI texMesh;
	public LayoutElement layoutElement;

	private char[] chars;
	private int lastCharsAmount;

	public Vector2 maxMinwidht = new Vector2(0,300);
	public Vector2 maxMinChars = new Vector2(3,10);
	public bool fixedMinWidth = true;

	private void Start(){
		if(texMesh != null){
			chars = texMesh.text.ToCharArray();
			lastCharsAmount = chars.Length;
			RescaleLayoutElement();
		}
	}

	private void Update (){
		if(texMesh != null){
			chars = texMesh.text.ToCharArray();
			// Only the count is compared, so new text of the same length leaves the width
			// unchanged.
			if(chars.Length != lastCharsAmount){
				RescaleLayoutElement();
				lastCharsAmount = chars.Length;
			}
		}
	}

	private void RescaleLayoutElement() {

		if(layoutElement != null){
			layoutElement.preferredWidth = Map(maxMinwidht.x, maxMinwidht.y, maxMinChars.x, maxMinChars.y, chars.Length);

			if(fixedMinWidth)
				layoutElement.minWidth = Map(maxMinwidht.x, maxMinwidht.y, maxMinChars.x, maxMinChars.y, chars.Length);
		}
	}

	/// <summary>
	/// Clamped linear map. With the defaults, 3 or fewer characters give 0, 10 or more give 300,
	/// and 6 give 300 × 3/7 ≈ 129.
	/// </summary>
	private float Map(float from, float to, float from2, float to2, float value){
		if (value <= from2) {
			return from;
		}else if(value >= to2){
			return to;
		}else{
			return (to - from) * ((value - from2) / (to2 - from2)) + from;
		}
	}
}
