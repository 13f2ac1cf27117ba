/*
 * Animates a floating number that follows a target. When enabled, it resets its number container
 * and picks a spiral direction. For a short time it spirals the container in local space, then
 * after `_sineRotationTimer` seconds it sets the child `LerpScale` target to zero width. All the
 * while it moves the container upward and eases the whole object toward a point above
 * `_setFollowObject`.
 */
using UnityEngine;

public class FloatingValue : MonoBehaviour
{
	[SerializeField] private float _sineRotationRadius = 2.5f;
    [SerializeField] private float _sineRotationTimer = 0.85f;
    [SerializeField] private float _sineRotationSpeed = 0.95f;
    [SerializeField] private Transform _setNumberContainer = null;
    private float _sineRotationTimeLeft;
    public Transform _setFollowObject = null;
    private bool _disableSineRotation = false;

    [Header("Float Value Gradients")]
    public TMPro.TMP_ColorGradient[] _floatGradients = new TMPro.TMP_ColorGradient[3];

    private void Disable_SineRotation()
        => _disableSineRotation = true;

    private void OnEnable()
    {
        _setNumberContainer.localPosition = Vector3.one;
        _disableSineRotation = false;
        // The spiral's time budget comes from `_sineRotationSpeed`, 0.95 s by default. The
        // separate `_sineRotationTimer` delay is what triggers `Disable_SineRotation`.
        _sineRotationTimeLeft = _sineRotationSpeed;
        // `Invoke` finds the method by its string name, so renaming `Disable_SineRotation` stops
        // this call without a compile error.
        Invoke("Disable_SineRotation", _sineRotationTimer);

        GetComponentInChildren<LerpScale>().setScale = Vector3.one * 3.5f;

        // Set Sine Radius Direction, Either 1 or -1
        int _rot = Random.Range(-1, 1);

        // Integer `Random.Range` excludes its upper bound, so `_rot` is -1 or 0. A -1 negates the
        // stored radius, and that sign stays for the next enable.
        if (_rot < 0) _sineRotationRadius *= -1;
        else _sineRotationRadius *= 1;
    }

    private void Update()
    {
        Start_ElapseSineRotationTimer();

        if (_disableSineRotation)
            GetComponentInChildren<LerpScale>().setScale = new Vector3(0, 12.5f, 12.5f);

        // Moves up 8.5 units per second along the container's own up axis, whatever the follow
        // target does.
        _setNumberContainer.Translate(8.5f * Time.deltaTime * Vector3.up, Space.Self);

        if (!_setFollowObject) return;

        Vector3 _setTargetPosition = _setFollowObject.position;
        _setTargetPosition.y = _setFollowObject.position.y + 0.85f;
        // Eases 7.95 × deltaTime of the remaining gap each frame. At 60 fps that is about 13
        // percent, so the number trails the target smoothly.
        transform.position = Vector3.Lerp(transform.position, _setTargetPosition, 7.95f * Time.deltaTime);
    }

    private void Start_ElapseSineRotationTimer()
    {
        if (_sineRotationTimeLeft > 0)
            _sineRotationTimeLeft = _sineRotationTimeLeft - Time.deltaTime;
        else
            return;

        // The circle offset is added to the current position each frame rather than to a fixed
        // center, so the container drifts along a spiral. At an angle of 0 with radius 2.5, x
        // grows by 2.5 that frame.
        _setNumberContainer.localPosition = new Vector3(_sineRotationRadius * Mathf.Cos(Time.time * _sineRotationSpeed) + _setNumberContainer.localPosition.x, _sineRotationRadius * Mathf.Sin(Time.time * _sineRotationSpeed) + _setNumberContainer.localPosition.y, _setNumberContainer.localPosition.z);
    }
}
