/*
 * Eases a UI element each frame toward one of two target states, chosen by the public isEnabled
 * flag that other scripts set. Depending on lerpType, the target is an anchored position, a scale,
 * or a CanvasGroup alpha. Start snaps straight to the current target, so the first frame shows no
 * animation. After that, LateUpdate moves the value a fraction of the way toward the target every
 * frame.
 */
using UnityEngine;

public class MenuElement : MonoBehaviour
{
    // this singular purpose of this script is if they are a canvas element in a menu,
    // they "light up" or animate to a certain positon and gives a fade effect

    private RectTransform menuRect = null;
    /// <summary>
    /// Index 0 is the target while isEnabled is true, and index 1 while it is false. Fade mode
    /// ignores these and uses alpha 1 and 0 instead.
    /// </summary>
    [SerializeField] private Vector2[] rectValue = new Vector2[2];
    [SerializeField] private float lerpSpeed = 0.0f;
    [SerializeField] private CanvasGroup _canvasGroup = null;
    [SerializeField] private LerpType lerpType = LerpType.Positional;
    public bool isEnabled;

    /// <summary>
    /// Has the same effect as setting isEnabled directly, for callers that can only pass a bool.
    /// </summary>
    public void EnableElement(bool isTrue)
    {
        isEnabled = isTrue;
    }

    private void Start()
    {
        menuRect = GetComponent<RectTransform>();

        switch (lerpType)
        {
            case LerpType.Positional:
                if (isEnabled)
                    menuRect.anchoredPosition = rectValue[0];
                else
                    menuRect.anchoredPosition = rectValue[1];
                break;
            case LerpType.Scale:
                if (isEnabled)
                    menuRect.localScale = rectValue[0];
                else
                    menuRect.localScale = rectValue[1];
                break;
            case LerpType.Fade:
                if (isEnabled)
                    _canvasGroup.alpha = 1;
                else
                    _canvasGroup.alpha = 0;
                break;
        }
    }

    /// <summary>
    /// The factor lerpSpeed * deltaTime gives exponential easing. For example, with lerpSpeed 10 at
    /// 60 fps the factor is about 0.17, so each frame closes about 17% of the remaining gap. Lerp
    /// clamps a factor above 1, so a very high speed snaps to the target. A lerpSpeed of 0 leaves
    /// the element frozen.
    /// </summary>
    void LateUpdate()
    {
        switch(lerpType)
        {
            case LerpType.Positional:
                if (isEnabled)
                    menuRect.anchoredPosition = Vector2.Lerp(menuRect.anchoredPosition, rectValue[0], lerpSpeed * Time.deltaTime);
                else
                    menuRect.anchoredPosition = Vector2.Lerp(menuRect.anchoredPosition, rectValue[1], lerpSpeed * Time.deltaTime);
                break;
            case LerpType.Scale:
                if (isEnabled)
                    menuRect.localScale = Vector2.Lerp(menuRect.localScale, rectValue[0], lerpSpeed * Time.deltaTime);
                else
                    menuRect.localScale = Vector2.Lerp(menuRect.localScale, rectValue[1], lerpSpeed * Time.deltaTime);
                break;
            case LerpType.Fade:
                // float parameters exclusively in here
                if (isEnabled)
                    _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, 1, lerpSpeed * Time.deltaTime);
                else
                    _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, 0, lerpSpeed * Time.deltaTime);
                break;
        }
    }

    /// <summary>
    /// Selects which property Start and LateUpdate drive. Fade is the only mode that needs
    /// _canvasGroup.
    /// </summary>
    private enum LerpType
    {
        Positional,
        Scale,
        Fade
    }
}
