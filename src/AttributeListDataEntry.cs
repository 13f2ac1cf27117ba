/*
 * Shows one player attribute row and lets the player stage points before they are applied. Each
 * frame Handle_AttributeData reads the name and icon from the game manager's stat logic table.
 * While nothing is staged, it mirrors the player's real attribute value. Once
 * Init_ApplyAttributePoint stages a point, the row shows a held value instead. Staging and
 * unstaging move points between this row's _pointsPutIn and the stats cell's shared
 * _phantomAtbPoints pool, then ask the stats cell to project the phantom stats.
 */
using UnityEngine.UI;
using UnityEngine;

public class AttributeListDataEntry : ListDataEntry
{
    [Header("Stats Cell ListData")]
    [SerializeField] private Image _attributeIcon = null;
    [SerializeField] private Text _attributeValueText = null;

    public Animator _attributeAnimator = null;
    public Button _attributeButton_singlePoint;
    public Button _attributeButton_removePoint;

    public bool _isApplyingAttributePoints = false;
    /// <summary>
    /// _heldAttributeValue is the value shown while staging, and it starts from the real value;
    /// _pointsPutIn counts the points this row has staged. Example: a real value of 5 and two
    /// presses of apply give a held value of 7 with 2 points put in.
    /// </summary>
    public int _heldAttributeValue = 0, _pointsPutIn = 0;

    private GameManager _gm;
    private PlayerStats _pStats;

    void Update() => Handle_AttributeData();

    private void Handle_AttributeData()
    {
        if(!GameManager._current) { return; }
        if(!Player._mainPlayer) { return; }
        if (_pStats == null)
        {
            // Cached after the first lookup so later frames skip GetComponent.
            _pStats = Player._mainPlayer.GetComponent<PlayerStats>();
        }
        if (_pStats._playerAttributes[_dataID]._attributeName == string.Empty) { return; }
        _gm = GameManager._current;

        _dataNameText.text = _gm._statLogics._statAttributes[_dataID]._attributeName;
        _attributeIcon.sprite = _gm._statLogics._statAttributes[_dataID]._attributeIcon;

        if (!_isApplyingAttributePoints)
        {
            _attributeButton_singlePoint.interactable = TabMenu._current._statsCell._phantomAtbPoints >= 1;
            _attributeButton_removePoint.interactable = false;
            _attributeValueText.text = $"{_pStats._playerAttributes[_dataID]._attributeValue}";
            // Resyncs the held value each frame so staging always starts from the real value, and
            // clears the staged count.
            _heldAttributeValue = _pStats._playerAttributes[_dataID]._attributeValue;
            _attributeValueText.color = Color.white;
            _pointsPutIn = 0;

        }
        else
        {
            _attributeValueText.text = $"{_heldAttributeValue}";

            if(_pointsPutIn > 0)
            {
                _attributeValueText.color = Color.green;
            }
            
            _attributeButton_singlePoint.interactable = TabMenu._current._statsCell._phantomAtbPoints > 0;
            _attributeButton_removePoint.interactable = _pointsPutIn > 0;
        }
    }

    /// <summary>
    /// Call this function to apply attribute points.
    /// </summary>
    public void Init_ApplyAttributePoint()
    {
        PlayerStats playerStats = Player._mainPlayer.GetComponent<PlayerStats>();
        if (playerStats._currentAttributePoints <= 0) { return; }

        _isApplyingAttributePoints = true;
        _heldAttributeValue++;
        _pointsPutIn++;
        // Takes one point from the stats cell's shared phantom pool, which the other attribute
        // rows also read to enable their buttons.
        TabMenu._current._statsCell._phantomAtbPoints--;
        TabMenu._current._statsCell.Project_PhantomAttributeStats();
    }

    public void Init_RemoveAttributePoint()
    {
        PlayerStats playerStats = Player._mainPlayer.GetComponent<PlayerStats>();
        if(!_isApplyingAttributePoints) { return; }
        if (playerStats._currentAttributePoints <= 0) { return; }
        if (_pointsPutIn <= 0) 
        { 
            _isApplyingAttributePoints = false; 
            return; 
        }

        _heldAttributeValue--;
        _pointsPutIn--;
        TabMenu._current._statsCell._phantomAtbPoints++;
        TabMenu._current._statsCell.Project_PhantomAttributeStats();

        // Leaving staging mode at zero lets Update show the real value and white text again.
        if (_pointsPutIn == 0)
        {
            _isApplyingAttributePoints = false;
        }
    }
}
