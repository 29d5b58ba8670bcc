/*
 * Reports an integration test pass as soon as this component starts.
 */
using UnityEngine;

public class EmptyTest : MonoBehaviour
{
	
	void Start()
	{
		IntegrationTest.Pass();
	}	

}
