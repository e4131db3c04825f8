/*
 * A settings button that shows the current language's localized name and opens the language
 * selection popup when pressed. Init wires the click and fills the label, so it must run before
 * the button is used.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    [SerializeField]UILabel languageName;
    [SerializeField]UIButton btnLanguage;
    	
    //===============================================
    //				::::: Main Flow :::::
    //===============================================	
    public void Init()
    {
        EventDelegate.Set(btnLanguage.onClick, OnClick_Language);
		// Uses the same "@LN_" key scheme as the language list rows.
		UpdateLanguage( UserStorage.Setting.curLanguage );
	}

    //===============================================
    //				::::: Updates :::::
    //===============================================
    private void UpdateLanguage(string _languageName)
	{
        languageName.text = Localization2.Get("@LN_" + _languageName);	//설정의 언어에 맞게 바꿔준다
	}

    //===============================================
    //				::::: Callbacks :::::
    //===============================================
    private void OnClick_Language()
    {
        // If the opened popup is not a PanelLanguageSelection, the cast yields null and the next
        // line throws.
        PanelLanguageSelection panel = PopupControl.OpenPopup(TYPE_POPUP.LanguageSelection, gameObject) as PanelLanguageSelection;
        panel.Init(true);
    }
}
