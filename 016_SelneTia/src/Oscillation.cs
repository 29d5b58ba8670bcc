/*
 * Swings the object's rotation back and forth about its local Y axis, within plus or minus Range
 * degrees of the rotation it had when enabled. The motion follows a sine of accumulated time
 * scaled by Velocity.
 */
using UnityEngine;

public class Oscillation : MonoBehaviour
{
	public float Range = 45f;
	
	public float Velocity = 0.7f;
	
	private Quaternion _startingRotation;
	
	private Quaternion _endRotation;

	private Transform _transform;

	private float _currentAnimationPerc;

	private void OnEnable()
	{
		this._transform = this.transform;
		this._startingRotation = _transform.rotation * Quaternion.AngleAxis(-this.Range, Vector3.up);
		this._endRotation = _transform.rotation * Quaternion.AngleAxis(this.Range, Vector3.up);
	}

	private void Update()
	{
		this._currentAnimationPerc += Time.deltaTime * this.Velocity;

		// Maps the sine from -1..1 to 0..1, so the first frame starts near the original rotation.
		// At a Velocity of 0.7, a full swing takes about 9 seconds.
		float percSin = (Mathf.Sin(this._currentAnimationPerc) + 1f) * 0.5f;

		this.transform.rotation = Quaternion.LerpUnclamped(this._startingRotation, this._endRotation, percSin);
	}
}
