/*
 * Plays UI sounds through the button's own AudioSource. Pointer enter plays the hover clip at full
 * volume and a click plays the click clip at 0.45 volume, each only while the button is
 * interactable and the clip is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class ButtonSound : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    private Button _button;

    private AudioSource _aSrc = null;
    public AudioClip _hoverSoundClip;
    public AudioClip _clickSoundClip;

    void Awake()
    {
        _button = GetComponent<Button>();
        _aSrc = GetComponent<AudioSource>();
        // Kept off so the source stays silent until a pointer event plays a clip.
        _aSrc.playOnAwake = false;
    }

    void Start()
    {
        if (!_aSrc)
            enabled = false;
    }

    //Do this when the mouse hovers onto the selectable UI object.
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_button.interactable) return;
        if (!_hoverSoundClip) return;

        _aSrc.PlayOneShot(_hoverSoundClip, 1f);
    }

    //Do this when the mouse leaves the selectable UI object.
    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_button.interactable) return;
        if (!_clickSoundClip) return;

        _aSrc.PlayOneShot(_clickSoundClip, 0.45f);
    }
}
