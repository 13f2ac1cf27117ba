using UnityEngine;

/// <summary>
/// Third person camera that orbits the main player at a yaw (_RotY), looking 20 degrees down.
/// </summary>
public class CameraFunction : MonoBehaviour
{
    public static CameraFunction _current;

    [Header("Camera")]
    public Camera _mainCamera = null;
    public float _RotY = 0f;
    [SerializeField] private float _cameraDistance = 14.5f;
    [SerializeField] private float _cameraHeight = 2.5f;
    [SerializeField] private float _followSpeed = 12.5f;
    private Vector3 _focusPoint;

    void Awake()
    {
        _current = this;
    }

    void LateUpdate()
    {
        if (!Player._mainPlayer) { return; }

        Quaternion _rotation = Quaternion.Euler(20f, _RotY, 0);
        Vector3 _focus = Player._mainPlayer.transform.position + Vector3.up * _cameraHeight;

        // The focus point eases toward the player; the camera sits behind it along the rotation.
        _focusPoint = Vector3.Lerp(_focusPoint, _focus, _followSpeed * Time.deltaTime);
        _mainCamera.transform.rotation = _rotation;
        _mainCamera.transform.position = _focusPoint - _rotation * Vector3.forward * _cameraDistance;
    }
}
