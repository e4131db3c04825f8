/*
 * Builds a scroll list with one row per entry in Localization.knownLanguages and handles row
 * clicks. Choosing a different language, or any language while none is saved yet, stores it in
 * encrypted prefs and reloads the title scene. Choosing the current language calls the callback
 * given to Init instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageList : ScrollViewBase
{
    /// <summary>
    /// Starts as an empty action, so calling it before Init does nothing.
    /// </summary>
    private System.Action onSelectSameLanguage = () => {};
    
    //===============================================
    //				::::: Main Flow :::::
    //===============================================
    public void Init(System.Action _onSelectSameLanguage)
    {
        onSelectSameLanguage = _onSelectSameLanguage;

        List<ScrollViewItemBase.DataBase> listData = new List<ScrollViewItemBase.DataBase>();
        for ( int i = 0; i < Localization.knownLanguages.Length; i++ )
        {
            // Each row's data ID is its index in knownLanguages.
            ItemLanguageList.Data data = new ItemLanguageList.Data(i);
            data.languageName = Localization.knownLanguages[i];
                    
            listData.Add( data );
        }

        // The base Init gets the row prefab path and the prepared row data.
        Init("Scene/PanelItems/ItemLanguageList", listData);
    }

    //===============================================
    //				::::: Callbacks :::::
    //===============================================
    public override void OnClick_Item(int _itemRealIndex, ScrollViewItemBase.DataBase _data)
    {
        ItemLanguageList.Data realData = _data as ItemLanguageList.Data;

        // An empty saved "Setting.language" forces the save-and-reload path even when the choice
        // equals curLanguage, so the first choice is always written to prefs.
        if ( UserStorage.Setting.curLanguage != realData.languageName || string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString("Setting.language")) )
        {
            EncryptedPlayerPrefs.SetString("Setting.language", realData.languageName);
            SceneChanger.ChangeToTitle();
        }
        else
        {
            this.onSelectSameLanguage();
        }
    }

}
