using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Local visuals and sounds for channelling and casting a skill. Play_CastEffect relies on the
/// skill stored by Play_ChannelEffect.
/// </summary>
public class PlayerCastEffect : MonoBehaviour
{
    private ScriptableSkill _currentSkill = null;

    // Spell Channeling
    [Header("Spell Channeling")]
    [SerializeField] private GameObject _groundGlyphObject = null;
    [SerializeField] private ParticleSystem _interruptCastEffect = null;
    [SerializeField] private ParticleSystem[] _castChannelEffects = new ParticleSystem[2];
    [SerializeField] private AudioSource _aSrc = null;
    private bool fadeChannelASrc = false;

    // Spell Casting
    [Header("Spell Casting")]
    [SerializeField] private ParticleSystem[] castEffects = new ParticleSystem[2];
    [SerializeField] private AudioSource castAsrc = null;
    [SerializeField] private AudioSource _castInterruptAsrc = null;

    void Start()
    {
        _groundGlyphObject.SetActive(false);
        _aSrc.volume = 0;
        // Starts faded out, so the channel audio source is silent until a channel sound begins.
        fadeChannelASrc = true;
    }

    void Update()
    {
        // Eases the glyph toward 8.5 scale each frame. Play_ChannelEffect snaps it to 25.5 first,
        // so it visibly shrinks in.
        _groundGlyphObject.transform.localScale = Vector3.Lerp(_groundGlyphObject.transform.localScale, new Vector3(8.5f,8.5f,0), 16.5f * Time.deltaTime);

        // Volume eases toward 0.55 while channelling and toward 0 otherwise, at rate 2.5 per
        // second. Stopping fades out instead of cutting off.
        if (!fadeChannelASrc)
            _aSrc.volume = Mathf.Lerp(_aSrc.volume, 0.55f, 2.5f * Time.deltaTime);
        else
            _aSrc.volume = Mathf.Lerp(_aSrc.volume, 0, 2.5f * Time.deltaTime);
    }

    // Play the interrupt effect when signal is sent from server.
    public void Play_InterruptEffect()
    {
        _interruptCastEffect.Play(); // Play the added interrupt particle effect.

        // Trigger SFX & Play Sound Effect with a random pitch alteration.
        _castInterruptAsrc.pitch = Random.Range(1f, 1.105f); // Random Pitch gen in range.
        _castInterruptAsrc.Play(); // Play.
    }

    // Play the channel effect when signal is sent from server.
    public void Play_ChannelEffect(ScriptableSkill _skill)
    {
        // Retrieve current _skill for channel effect via local instance.
        _currentSkill = _skill;


        // The glyph is only shown when the skill has a glyph texture. Otherwise it stays as last
        // set.
        if (_currentSkill._channelGroundGlyphTexture)
        {
            _groundGlyphObject.GetComponent<MeshRenderer>().enabled = true;

            _groundGlyphObject.GetComponent<MeshRenderer>().material.mainTexture = _currentSkill._channelGroundGlyphTexture;
            _groundGlyphObject.transform.localScale = new Vector3(25.5f, 25.5f, 0);
            _groundGlyphObject.SetActive(true);
        }

        // Colour, texture and sound setup sits inside the loop, so with two live effects the
        // channel sound restarts once per effect with a new pitch.
        foreach (ParticleSystem _eff in _castChannelEffects)
            if (_eff != null)
            {
                var _effMain = _eff.main;
                if (_skill._channelEffectIsWorldSpace)
                {
                    _effMain.simulationSpace = ParticleSystemSimulationSpace.World;
                }
                else
                {
                    _effMain.simulationSpace = ParticleSystemSimulationSpace.Local;
                }
                ParticleSystemRenderer _effRend = _eff.GetComponent<ParticleSystemRenderer>();

                // Default Effect Color
                _effMain.startColor = _currentSkill._channelEffectColor;
                _groundGlyphObject.GetComponent<MeshRenderer>().material.SetColor("_TintColor", _currentSkill._channelEffectColor);

                if (_skill._channelEffectTexture)
                _effRend.material.mainTexture = _skill._channelEffectTexture;

                // Play audio effect if skill has set one.
                if(_skill._channelSound)
                {
                    _aSrc.clip = _skill._channelSound; // Set AudioSrc clip to channel sound.
                    // Pitch is random in [pitch, pitch + 0.0105], e.g. 1.0 gives 1.0–1.0105.
                    _aSrc.pitch = Random.Range(_skill._channelSoundPitch, _skill._channelSoundPitch + 0.0105f); // Set pitch alteration with skill pitch variation.
                    _aSrc.Play(); // Play.
                    fadeChannelASrc = false;
                }

                _eff.Play(); // Play the particle effect.
            }
    }

    // Stop channel effect visual(s).
    public void Stop_ChannelEffect()
    {
        _groundGlyphObject.SetActive(false);
        foreach (ParticleSystem _eff in _castChannelEffects)
            if (_eff != null)
            {
                _eff.Stop();
            }

        fadeChannelASrc = true;
    }

    // Play the Cast Effect when sent from Server.
    public void Play_CastEffect()
    {
        // Returns when no channel has run yet, since the cast data comes from the stored skill.
        if (!_currentSkill)
            return;

        foreach (ParticleSystem _eff in castEffects)
            if (_eff != null)
                {
                    ParticleSystemRenderer _effRend = _eff.GetComponent<ParticleSystemRenderer>();

                    // Only played static effects that can be set even without Channel setup run.
                    if (_currentSkill._channelEffectTexture)
                    _effRend.material.mainTexture = _currentSkill._channelEffectTexture;
                    _eff.Play();
                }

        if(_currentSkill._castSound)
        {
            // Trigger Skill SFX & Play Sound Effect on instance with a random pitch alteration.
            castAsrc.pitch = Random.Range(_currentSkill._castSoundPitch, _currentSkill._castSoundPitch + 0.0105f); // Random Pitch gen in skill's assigned range.
            castAsrc.PlayOneShot(_currentSkill._castSound);

            // Without a cast sound the channel is stopped by PlayerCasting's Reset_CastConditions,
            // which follows every cast.
            Stop_ChannelEffect(); // Stop the channel effect.
        }
    }
}
