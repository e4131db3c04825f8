/*
 * Connects the child button "Achievement" to a caller-supplied action. Awake registers the click
 * callback, shows the "Img_1" sprite and hides "Img_1_ios". Init swaps in the action that later
 * clicks run.
 */
using UnityEngine;

public class AccountAchieveButton : MonoBehaviour
{
	private UIButton	btnAchievement;
	/// <summary>
	/// Starts as an empty action, so a click that arrives before Init runs nothing.
	/// </summary>
	private System.Action	onClick = () => {};

	private UISprite	sprAOS;
	private UISprite	sprIOS;

	public AccountAchieveButton()
	{}

	public void Init(System.Action _onClick)
	{
        this.onClick = _onClick;
	}

	public void SetActive(bool _enabled)
	{
	}


	/// <summary>
	/// Init of MonoBehaviour.
	/// </summary>
	void Awake()
	{
		this.btnAchievement = NguiUtil.SetButtonCallback(this.transform, "Achievement", this.OnClick_Achievement);
		this.sprAOS = this.btnAchievement.transform.FindChild("Img_1").GetComponent<UISprite>();
		this.sprIOS = this.btnAchievement.transform.FindChild("Img_1_ios").GetComponent<UISprite>();
		NGUITools.SetActive( this.sprAOS.gameObject, true);
		NGUITools.SetActive( this.sprIOS.gameObject, false);
	}

	void OnClick_Achievement()
	{
		this.onClick();
	}
}
