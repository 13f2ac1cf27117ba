using UnityEngine;

public class SkyboxCamera : MonoBehaviour
{
    [SerializeField] Transform _mainCamera;
    [SerializeField] float _skyboxScale = 100f;

    // Best to use LateUpdate for handling Skybox rendering.
    void LateUpdate() => Handle_SkyboxCameraParams();

    void Handle_SkyboxCameraParams ()
    {
        // Does nothing until a CameraFunction instance exists, so the skybox stays put during
        // scene load.
        if (!CameraFunction._current) { return; }
        // Main camera should exist to provide the proper spatial scaling / position.
        _mainCamera = CameraFunction._current._mainCamera.transform;

        // Change skybox rotation to match the camera.
        transform.rotation = _mainCamera.rotation;

        // Scales skybox to match movement in a more proper way. Best for background images that require movement tracking but not necessarily very close movement.
        transform.localPosition = _mainCamera.position / _skyboxScale;
    }
}
