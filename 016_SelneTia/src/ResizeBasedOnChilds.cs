/*
 * Sets a RectTransform's width from the number of active direct children under a parent object.
 * The count is taken every frame, but the width is applied only when the count changes.
 */
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
public class ResizeBasedOnChilds : MonoBehaviour {

	public GameObject parent;
	public RectTransform rectToResize;
	public int childsAmount;
	private int lastCharsAmount;

	public Vector2 maxMinwidht = new Vector2(0,300);
	public Vector2 maxMinChilds = new Vector2(3,10);
	public bool fixedMinWidth = true;

	private Transform[] childs;

	private void Start(){
		if(parent != null){
			childs = parent.transform.GetComponentsInChildren<Transform>();
			childsAmount = 0;
			for (int i = 0; i < childs.Length; i++) {
				// GetComponentsInChildren also returns the parent itself and deeper descendants;
				// the parent check keeps only direct children.
				if(childs[i].gameObject.activeSelf && childs[i].parent == parent.transform){
					childsAmount++;
				}
			}
			lastCharsAmount = childsAmount;
			RescalerectToResize();
		}
	}

	private void Update (){
		if(parent != null){
			childs = parent.transform.GetComponentsInChildren<Transform>();
			childsAmount = 0;
			for (int i = 0; i < childs.Length; i++) {
				if(childs[i].gameObject.activeSelf && childs[i].parent == parent.transform){
					childsAmount++;
				}
			}
			if(childsAmount != lastCharsAmount){
				Debug.Log(childsAmount.ToString());
				RescalerectToResize();
				lastCharsAmount = childsAmount;
			}
		}
	}

	private void RescalerectToResize() {

		if(rectToResize != null){
			// Changes only the x of sizeDelta, which equals the width only when the rect's
			// horizontal anchors coincide. With the defaults, 5 children give 300 × 2/7 ≈ 86.
			rectToResize.sizeDelta = new Vector2(Map(maxMinwidht.x, maxMinwidht.y, maxMinChilds.x, maxMinChilds.y, childsAmount), rectToResize.sizeDelta.y);
		}
	}

	/// <summary>
	/// Values outside from2..to2 are clamped to from or to.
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
