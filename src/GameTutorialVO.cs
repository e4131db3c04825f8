/*
 * Serializable structs that describe tutorial steps and the widgets they use on screen. A step's
 * focusPos, textPos and pointerPos are TYPE_GAME_TUTORIAL_POS values. The focus, pointer and text
 * structs each carry a pos field of that same type. A step also holds arrow and guide animation
 * flags, animSpeed, repeatDelay, a camera target, waitTime, and start and end actions.
 */
using UnityEngine;

// The tutorial object that will be placed on the screen.
[System.Serializable]
public struct GameTutorialFocusInfo
{
    public TYPE_GAME_TUTORIAL_POS pos;
    public GameObject root;
    public UIWidget widBackdrop;
    public UIWidget widHandReady;
    public UIWidget widHandTab;
    public UIWidget widHandTab2;
}

// The element of tutorial.
[System.Serializable]
public struct GameTutorialInfo
{
    public TYPE_GAME_TUTORIAL_POS focusPos;

    public TYPE_GAME_TUTORIAL_POS textPos;
    public string message;

    public TYPE_GAME_TUTORIAL_POS pointerPos;

    public TYPE_TUTORIAL_ARROW_ANIM animName;
    public bool useArrowAnim;
    public bool useGuideAnim;
    public float animSpeed;
    public float repeatDelay;

    public TYPE_TUTORIAL_ARROW_CAMERA_TARGET camTarget;

    /// <summary>
    /// waitTime, animSpeed and repeatDelay are plain floats, with no unit or range enforced here.
    /// </summary>
    public float waitTime;
    public TYPE_GAME_TUTORIAL_ACTION startAction;
    public TYPE_GAME_TUTORIAL_ACTION endAction;
}

[System.Serializable]
public struct GameTutorialPointerInfo
{
    public TYPE_GAME_TUTORIAL_POS pos;
    public UIWidget widContainer;
    public UIWidget widPointer;
}

[System.Serializable]
public struct GameTutorialTextInfo
{
    public TYPE_GAME_TUTORIAL_POS pos;
    public UIWidget widContainer;
    public UILabel lblText;
    public UIWidget widSkip;
}
