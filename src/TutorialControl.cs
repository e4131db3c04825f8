/*
 * Opens numbered in-game tutorial popups under whichever UI root is present and sets a static flag
 * when one opens.
 */
using UnityEngine;

public class TutorialControl
{
    public static bool isOpened = false;

    // _uiRoot가 존재하지 않으면 자동으로 찾음
    static public GameObject FindRootUI()
    {
        // lobby ui
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot != null)
            return uiRoot;

        // ingame ui
        uiRoot = GameObject.Find("_GamePlayUI");
        return uiRoot;
    }

    static public GameObject OpenTutorial(int _type)
    {
        return OpenTutorial(_type, FindRootUI());
    }

    static public GameObject OpenTutorial(int _type, GameObject _uiRoot)
	{
        // Set to true here and never set back to false in this class.
        isOpened = true;

        // The type is padded to four digits, so type 3 loads PanelTutoIngame_0003.
        string path = string.Format("Scene/Panels/Tutorial/PanelTutoIngame_{0:0000}", _type);
        return PopupControl.CreatePopup(TYPE_POPUP.gameTutorial, path, false, _uiRoot).gameObject;
    }
}
