/*
 * Runs a tutorial panel that shows its dialogue objects one at a time and then closes itself. The
 * visible dialogue is the one at curDialogueIdx, which OnClickClose advances until the last one.
 * Every exit path clears Game.isPaused before destroying the panel with a tween. Background music
 * fades out before the panel starts and fades back in when it is destroyed.
 */
using UnityEngine;

#region using PANEL States

public class PanelTutorial : BasePanel
{
    public GameObject[] dialogues;
    private int curDialogueIdx = 0;


    protected override void InitPanel()
    {
        base.InitPanel();
    }

    public void SetDialogues()
    {
        if (!dialogues.IsNullOrEmpty())
        {
            for (int i = 0; i < dialogues.Length; i++)
            {
                NGUITools.SetActive(dialogues[i], i == curDialogueIdx);
            }

            OnStartDialogue();
        }
    }

    public void OnStartDialogue()
    {
        TypewriterEffect tw = dialogues[curDialogueIdx].GetComponentInChildren<TypewriterEffect>();
        if (tw != null)
        {
            // A dialogue with a TypewriterEffect among its children has that label reset to a
            // single space.
            tw.GetComponent<UILabel>().text = " ";
        }
    }

    public override void BeforeLazyStart()
    {
        SoundManager.instance.FadeOutBgm();
    }

    public override void LazyStart()
    {
        base.LazyStart();
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    public override void LazyDestroy()
    {
        SoundManager.instance.FadeInBgm();
        base.LazyDestroy();
    }

    public void OnClickClose()
    {
        if(dialogues.IsNullOrEmpty())
        {
            ExitTutorial();
            return;
        }

        // With three dialogues, indices 0 and 1 advance to the next one and index 2 exits.
        if (curDialogueIdx + 1 < dialogues.Length)
        {
            curDialogueIdx++;
            for (int i = 0; i < dialogues.Length; i++)
            {
                NGUITools.SetActive(dialogues[i], i == curDialogueIdx);
            }
        }
        else
        {
            ExitTutorial();
        }
    }

    public void ExitTutorial()
    {
        Game.isPaused = false;
        DestroyWithTween();
    }

    public void PressActionButton()
    {
        Game.isPaused = false;
        BtnJump jumpButton = GameObject.Find("BtnJump").GetComponent<BtnJump>();
        // Press and release are both sent, giving a single tap; HoldActionButton below sends only
        // the press, so the jump stays held.
        jumpButton.FireAction(true); jumpButton.FireAction(false);
        DestroyWithTween();
    }

    public void HoldActionButton()
    {
        Game.isPaused = false;
        BtnJump jumpButton = GameObject.Find("BtnJump").GetComponent<BtnJump>();
        jumpButton.FireAction(true);
        DestroyWithTween();
    }

    public void PressNitroButton()
    {
        Game.isPaused = false;
        DestroyWithTween();
    }
}

#endregion
