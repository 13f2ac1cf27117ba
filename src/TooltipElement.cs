/*
 * Base tooltip that follows the mouse each frame, offset by _toolTipAnchorCursor. Enable and
 * Disable only flip the MenuElement's target state, and the MenuElement animates the visible
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipElement : MonoBehaviour
{
    [Header("Tooltip Element")]
    [SerializeField] private MenuElement _toolTipMenuElement = null;

    public Text _toolTipName = null;
    public Text _toolTipSubName = null;
    public Text _toolTipDescription = null;
    public Image _toolTipIcon = null;
    [SerializeField] private Vector3 _toolTipAnchorCursor = Vector3.zero;

    public void Enable_ToolTip()
    {
        _toolTipMenuElement.isEnabled = true;
    }

    public virtual void Disable_ToolTip()
    {
        _toolTipMenuElement.isEnabled = false;
    }

    public virtual void Update()
    {
        // a simple "tooltip" function
        transform.position = Input.mousePosition + _toolTipAnchorCursor;
    }
}
