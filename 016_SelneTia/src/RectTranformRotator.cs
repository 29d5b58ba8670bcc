/*
 * Spins its RectTransform every frame about its local axes at _rotationSpeed degrees per second
 * per axis, independent of frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class RectTranformRotator : MonoBehaviour {

	private RectTransform _rectTransform;
	[SerializeField]
	private Vector3 _rotationSpeed = new Vector3(0, 0, 0);
	
	private void Awake(){
		_rectTransform = gameObject.GetComponent<RectTransform>();
	}

	private void Update(){
		_rectTransform.Rotate(_rotationSpeed * Time.deltaTime);
	}
}
