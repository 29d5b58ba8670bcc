/*
 * Destroys its own GameObject CountDown seconds after Start, through a coroutine that waits and
 * then calls Destroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UISelfDestroy : MonoBehaviour
{
	[SerializeField] protected float CountDown = 3.0f;

	void Start()
	{
		StartCoroutine(Remove());
	}

	IEnumerator Remove()
	{
		yield return new WaitForSeconds(CountDown);
		Destroy(gameObject);
	}
}
