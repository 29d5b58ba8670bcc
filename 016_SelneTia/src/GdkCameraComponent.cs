/*
 * Holds a public Camera reference, assignable in the Unity Inspector or from code.
 */
using UnityEngine;

public class GdkCameraComponent : MonoBehaviour
{
    public Camera Camera;
}
