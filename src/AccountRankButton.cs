/*
 * Connects the child button "Rank" to a caller-supplied action. Awake registers the click
 * callback, shows the "Img_1" sprite and hides "Img_1_ios". Init swaps in the action that later
 * clicks run.
 */
using UnityEngine;

public class AccountRankButton : MonoBehaviour
{
	private UIButton	btnRank;
	/// <summary>
	/// Starts as an empty action, so a click before Init runs nothing.
	/// </summary>
	private System.Action	onClick = () => {};

	private UISprite	sprAOS;
	private UISprite	sprIOS;

	public AccountRankButton()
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
		this.btnRank = NguiUtil.SetButtonCallback(this.transform, "Rank", this.OnClick_Rank);
		this.sprAOS = this.btnRank.transform.FindChild("Img_1").GetComponent<UISprite>();
		this.sprIOS = this.btnRank.transform.FindChild("Img_1_ios").GetComponent<UISprite>();
		NGUITools.SetActive( this.sprAOS.gameObject, true);
		NGUITools.SetActive( this.sprIOS.gameObject, false);
	}

	void OnClick_Rank()
	{
		this.onClick();
	}
}
