using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows one error message at a time: fully visible for the stay time, then eased out toward
/// transparency.
/// </summary>
public class ErrorPromptTextManager : MonoBehaviour
{
    // Error Prompt UI Parameters
    [Header("Error Prompt UI Params")]
    [SerializeField] private CanvasGroup errorPromptGroup = null;
    /// <summary>
    /// Rate used in the per-frame lerp; a higher value fades faster. It is not a duration in
    /// seconds.
    /// </summary>
    [SerializeField] private Text errorPromptText = null;
    [SerializeField] private float errorPromptFadeTime = .85f;
    [SerializeField] private float _errorPromptStayTime = 1;

    private bool isFadingPrompt = false;

    // Singleton Encapsulation
    public static ErrorPromptTextManager current;

    // Start
    private void Start()
    {
        errorPromptGroup.alpha = 0;

        // Last instance to start becomes the shared one; nothing stops a second instance from
        // taking over.
        current = this;
    }

    // Initialize Error Prompt
    public void Init_ErrorPrompt(string text)
    {
        errorPromptText.text = text;
        // A new error snaps back to full opacity and restarts the timer, so rapid errors keep the
        // prompt shown.
        errorPromptGroup.alpha = 1;
        
        // Halt All Routines On New Error Input
        isFadingPrompt = false;
        // Stops any pending stay timer, so an older message cannot start the fade early on the new
        // one.
        StopAllCoroutines();

        // Create Delay
        StartCoroutine(TextDisplayTime());
    }

    // Handling Prompt Fading 
    private void Update()
    {
        // Apply Lerping To Prompt
        if (isFadingPrompt)
            errorPromptGroup.alpha = Mathf.Lerp(errorPromptGroup.alpha, 0, errorPromptFadeTime * Time.deltaTime);

        // Hide Prompt If Not Connected To Server
        if (!AtlyssNetworkManager._current.isNetworkActive)
            errorPromptGroup.alpha = 0;    
    }

    // Grant Player Time To Read Prompt
    private IEnumerator TextDisplayTime()
    {
        // Pause Routine
        yield return new WaitForSeconds(_errorPromptStayTime);

        // Fading then continues every frame until the next prompt resets it; alpha approaches 0
        // but is never set to exactly 0 here.
        isFadingPrompt = true;
    }
}
