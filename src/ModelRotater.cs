using UnityEngine;

/// <summary>
/// Spins the model it sits on by its rotation values, in degrees a second, until they are altered again.
/// </summary>
public class ModelRotater : MonoBehaviour
{
    [SerializeField] private Vector3 _rotationValues = Vector3.zero;

    public void Alter_RotationValues(Vector3 _values) => _rotationValues = _values;

    void Update()
    {
        if (_rotationValues != Vector3.zero)
        { transform.Rotate(_rotationValues * Time.deltaTime, Space.Self); }
    }
}
