/*
 * Confirmation panel showing a key type and count. Init maps the type to an icon sprite name
 * through a dictionary filled in InitPanel and stores the close callback.
 */
using System.Collections.Generic;

using UnityEngine;

public class PanelKeyPurchaseConfirm : PanelConfirmBase
{
    [SerializeField] UISprite keyIcon;
    [SerializeField] UILabel keyCount;

    Dictionary<TYPE_BATTERY, string> keyIconNames = new Dictionary<TYPE_BATTERY, string>();

    public void Init(TYPE_BATTERY _keyType, int _keyCount, System.Action _onClose)
    {
        Init();

        // Only normal, crazy and race are mapped; any other key type makes this lookup throw
        // KeyNotFoundException.
        keyIcon.spriteName = keyIconNames[_keyType];
        keyCount.text = _keyCount.ToString();

        OnClosePanel = _onClose;
    }

    protected override void InitPanel()
    {
        base.InitPanel();

        keyIconNames.Add(TYPE_BATTERY.normal, "Icon_KeyAdventure");
        keyIconNames.Add(TYPE_BATTERY.crazy, "Icon_KeyCrazy");
        keyIconNames.Add(TYPE_BATTERY.race, "Icon_KeyRace");
    }
}
