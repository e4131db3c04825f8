/*
 * Notice shown after a social login or logout. Init and InitWithLogout store whether to return to
 * the title screen and show one message object chosen by type and mode. Confirming, by the button
 * or by Close, either switches to the title scene or closes the panel with its tween.
 */
using UnityEngine;

public class PanelSocialLoginConfirm : BasePanel 
{
	public enum SocialType
	{
		Game,
		Friend
	}

    [SerializeField]
    private UIButton btnConfirm;

	[SerializeField]
	private GameObject loginFacebook;
	
	[SerializeField]
	private GameObject loginFacebookTitle;

    [SerializeField]
    private GameObject loginGpg;

    [SerializeField]
    private GameObject loginGpgTitle;

    [SerializeField]
    private GameObject loginGameCenter;

    [SerializeField]
    private GameObject loginGameCenterTitle;

    [SerializeField]
    private GameObject logout;

	private bool goTitle; 

    public override void Close()
    {
        // Close runs the confirm action, so closing changes scene when goTitle is set.
        OnClick_Confirm();
    }

	public void Init(SocialType _type, bool _goTitle)
    {
		InitBase(_type, true, _goTitle);
    }

	public void InitWithLogout(SocialType _type, bool _goTitle)
	{
		InitBase(_type, false, _goTitle);
	}

	protected override void InitPanel()
	{
		autoStartTween = false;
		
		EventDelegate.Set(this.btnConfirm.onClick, OnClick_Confirm);
		
		base.InitPanel();
	}
	
	#region private function
	private void InitBase(SocialType _type, bool _login, bool _goTitle)
	{
        // Must be set before InitDesc, which reads it to pick the title variant.
        goTitle = _goTitle;

		InitDesc(_type, _login);

        this.StartTweenDelay(() =>
        {
        });
	}

	private void InitDesc(SocialType _type, bool _login)
	{
		// Every message object is hidden first, so exactly one ends up visible.
		loginFacebook.SetActive(false);
		loginFacebookTitle.SetActive(false);
		loginGpg.SetActive(false);
		loginGpgTitle.SetActive(false);
		loginGameCenter.SetActive(false);
		loginGameCenterTitle.SetActive(false);
		logout.SetActive(false);

		if (_login == false)
		{
			logout.SetActive(true);
			return;
		}

		// Friend shows a Facebook message and Game shows a GPG one; the Game Center objects stay
		// hidden in every case.
		if (_type == SocialType.Friend)
		{
            if (goTitle == true)
            {
                loginFacebookTitle.SetActive(true);
            }
            else
            {
                loginFacebook.SetActive(true);
            }
		}
		else if (_type == SocialType.Game)
		{
			if (goTitle == true)
			{
				loginGpgTitle.SetActive(true);
			}
			else
			{
				loginGpg.SetActive(true);
			}
		}
	}

    private void OnClick_Confirm()
    {
        if (goTitle)
        {
            SceneChanger.ChangeToTitle();
        }
        else
        {
            DestroyWithTween();
        }
    }
	#endregion
}
