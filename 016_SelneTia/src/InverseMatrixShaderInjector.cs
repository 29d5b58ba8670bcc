/*
 * Each frame, publishes the inverse of a camera's camera-to-world matrix (its world-to-camera
 * matrix) as the global shader matrix "ViewIXf". It falls back to the main camera when none is
 * assigned, and it also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InverseMatrixShaderInjector : MonoBehaviour
{
    public Camera currentCamera;

    void OnEnable()
    {
        if (currentCamera == null)
        {
            currentCamera = Camera.main;
        }
    }
    void Update()
    {
        if (currentCamera)
        {
            Matrix4x4 mat = currentCamera.cameraToWorldMatrix;
            Shader.SetGlobalMatrix("ViewIXf", mat.inverse);
        }
    }
}
