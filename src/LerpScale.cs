using UnityEngine;

/// <summary>
/// Eases the object's local scale toward setScale each frame.
/// </summary>
public class LerpScale : MonoBehaviour
{
    public Vector3 setScale = Vector3.one;
    [SerializeField] private float _lerpSpeed = 12f;

    void Update() => transform.localScale = Vector3.Lerp(transform.localScale, setScale, _lerpSpeed * Time.deltaTime);
}
