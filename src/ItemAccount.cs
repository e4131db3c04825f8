// A row of the account picker: nickname, progress and money of a saved account, and its select button.
using UnityEngine;

public class ItemAccount : MonoBehaviour
{
	public UIButton btnSelect;

	[SerializeField] private UILabel lblNick = null;
	[SerializeField] private UILabel lblStage = null;
	[SerializeField] private UILabel lblCoin = null;
	[SerializeField] private UILabel lblCube = null;
	[SerializeField] private UILabel lblLastLogin = null;
	[SerializeField] private GameObject currentMark = null;

	public void Init(DAccount _account, bool _isCurrent)
	{
		lblNick.text = _account.nick;
		lblStage.text = _account.stage.ToString();
		lblCoin.text = _account.coin.ToString("N0");
		lblCube.text = _account.cube.ToString("N0");
		lblLastLogin.text = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - _account.lastLogin, true);
		currentMark.SetActive(_isCurrent);
	}
}
