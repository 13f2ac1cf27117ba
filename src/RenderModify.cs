using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tints a model's renderers with a glow colour that fades back out, and eases the model's scale
/// to _setVisualScale.
/// </summary>
public class RenderModify : MonoBehaviour
{
    [Header("Renders")]
    public GameObject _objModel = null;
    public SkinnedMeshRenderer[] _skinnedObjRenders = new SkinnedMeshRenderer[0];
    public List<Renderer> _dynamicObjRenders = new List<Renderer>();

    [Header("Shader Refresh")]
    public bool _RefreshShader = true;
    [SerializeField] private float _shaderRefreshSpeed = 6.5f;
    public Color _currentTint = Color.clear;

    [Header("Scale Refresh")]
    public bool _RefreshScale = true;
    public float _setVisualScale = 1f;
    [SerializeField] private float _scaleRefreshSpeed = 12.5f;

    private static readonly int _TINT = Shader.PropertyToID("_ColorTint");

    void Update()
    {
        // While refreshing, the tint fades back to none; a cleared flag holds the tint.
        if (_RefreshShader && _currentTint != Color.clear)
        {
            _currentTint = Color.Lerp(_currentTint, Color.clear, _shaderRefreshSpeed * Time.deltaTime);
            if (_currentTint.a < 0.01f) { _currentTint = Color.clear; }
            Apply_Tint();
        }

        if (_RefreshScale && _objModel)
        {
            _objModel.transform.localScale = Vector3.Lerp(_objModel.transform.localScale, Vector3.one * _setVisualScale, _scaleRefreshSpeed * Time.deltaTime);
        }
    }

    public void GlowTintShader(Color _color)
    {
        _currentTint = _color;
        Apply_Tint();
    }

    public void Enable_RefreshShader() => _RefreshShader = true;

    // Called by name through Invoke (Creep.SpawnInEffect).
    public void Enable_RefreshScale() => _RefreshScale = true;

    /// <summary>
    /// Collects the model's active skinned renderers again, e.g. after armour pieces were shown.
    /// </summary>
    public void FindRenders()
    {
        _skinnedObjRenders = (_objModel ? _objModel : gameObject).GetComponentsInChildren<SkinnedMeshRenderer>();
        Apply_Tint();
    }

    private void Apply_Tint()
    {
        foreach (SkinnedMeshRenderer _r in _skinnedObjRenders) { Tint_Render(_r); }
        foreach (Renderer _r in _dynamicObjRenders) { Tint_Render(_r); }
    }

    private void Tint_Render(Renderer _r)
    {
        if (!_r) { return; }
        foreach (Material _mat in _r.materials)
        {
            if (_mat) { _mat.SetColor(_TINT, _currentTint); }
        }
    }
}
