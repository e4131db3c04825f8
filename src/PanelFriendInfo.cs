/*
 * Fills a friend's profile popup from a DUser: name, cleared stage, race rank and points,
 * collection counts, profile picture, and 3D models of the friend's character and pet. InitPanel
 * checks the serialized references and binds the close button. Init then waits for
 * StartTweenDelay's callback before running the fill steps. Each count is shown as "have / total",
 * and the bar gets the same ratio.
 */
using UnityEngine;

public class PanelFriendInfo : BasePanel
{
	#region serialized field
	
	[SerializeField] UILabel			lbName;
	[SerializeField] UIButton			btnClose;

	[SerializeField] UILabel			lbClearStage;

	[SerializeField] UILabel			lbRaceRank;
	[SerializeField] UILabel			lbRacePoint;	

	[SerializeField] UILabel			lbCharacterNum;
	[SerializeField] UIProgressBar		pbCharacterNum;

	[SerializeField] UILabel			lbPetNum;
	[SerializeField] UIProgressBar		pbPetNum;

	[SerializeField] UILabel			lbStarNum;
	[SerializeField] UIProgressBar		pbStarNum;

	[SerializeField] ProfilePictureSetter	pictureSetter;

	/// <summary>
	/// Shows the model chosen by the friend's carMid. The pet view does the same for petMid.
	/// </summary>
	[SerializeField] Character3DView cubieView;
	[SerializeField] Pet3DView petView;

	
	public override void Close()
	{
		DestroyWithTween();
	}
	#endregion
	

	#region mono methods
	
	void Awake()
	{
	}
	#endregion

	public void Init(DUser _friendInfo)
	{
		// Every field is filled inside the tween-start callback, not at once when Init is called.
		StartTweenDelay(delegate{
			InitName(_friendInfo);
			InitClearStage(_friendInfo);
			InitRace(_friendInfo);
			InitCharacterNum(_friendInfo);
			InitPetNum(_friendInfo);
			InitStarNum(_friendInfo);
			InitPicture(_friendInfo);
			InitCharacterView(_friendInfo);
			InitPetView(_friendInfo);
		});
	}
	protected override void InitPanel()
	{
		// Must come before base.InitPanel, so the base class does not start the tween itself. Init
		// starts it later.
		autoStartTween = false;
		// Missing references are only logged. Setup goes on, and an unassigned field fails later
		// when it is used.
		CheckField();
		EventDelegate.Set(btnClose.onClick, new EventDelegate.Callback(Click_Close));
		base.InitPanel();
	}

	private void CheckField()
	{
		if (null == lbName)
		{
			Debug.LogError("lbName is null");
		}
		if (null == btnClose)
		{
			Debug.LogError("btnClose is null");
		}
		if (null == lbClearStage)
		{
			Debug.LogError("lbClearStage is null");
		}
		if (null == lbRaceRank)
		{
			Debug.LogError("lbRaceLeague is null");
		}
		if (null == lbRacePoint)
		{
			Debug.LogError("lbRacePoint is null");
		}
		if (null == lbCharacterNum)
		{
			Debug.LogError("lbCharacterNum is null");
		}
		if (null == pbCharacterNum)
		{
			Debug.LogError("pbCharacterNum is null");
		}
		if (null == lbPetNum)
		{
			Debug.LogError("lbPetNum is null");
		}
		if (null == pbPetNum)
		{
			Debug.LogError("pbPetNum is null");
		}
		if (null == lbStarNum)
		{
			Debug.LogError("lbStarNum is null");
		}
		if (null == pbStarNum)
		{
			Debug.LogError("pbStarNum is null");
		}
	}

	private void InitName(DUser _friendInfo)
	{
		lbName.text = _friendInfo.name;
	}
	private void InitClearStage(DUser _friendInfo)
	{
		lbClearStage.text = _friendInfo.finalClearedStageId.ToString();
	}
	private void InitRace(DUser _friendInfo)
	{
		lbRaceRank.text = _friendInfo.racRank.ToString();
		lbRacePoint.text = _friendInfo.racScore.ToString();
	}
	private void InitCharacterNum(DUser _friendInfo)
	{
		// The total is the number of rows in the car card table. For example, 12 owned out of 48
		// rows gives "12 / 48" and a bar value of 0.25.
		string num = string.Format("{0} / {1}", _friendInfo.carCount, Singleton<TableCardCar>.instance.count);
		lbCharacterNum.text = num;
		float barVal = (float)_friendInfo.carCount / (float)Singleton<TableCardCar>.instance.count;
		pbCharacterNum.value = barVal;
	}
	private void InitPetNum(DUser _friendInfo)
	{
		string num = string.Format("{0} / {1}", _friendInfo.petCount, Singleton<TableCardPet>.instance.count);
		lbPetNum.text = num;
		float barVal = (float)_friendInfo.petCount / (float)Singleton<TableCardPet>.instance.count;
		pbPetNum.value = barVal;
	}
	private void InitStarNum(DUser _friendInfo)
	{
		// Stars are measured against the adventure lobby's starLimit, not against a card table.
		string num = string.Format("{0} / {1}", _friendInfo.totalStar, G.LOBBY_ADV.starLimit);
		lbStarNum.text = num;
		float barVal = (float)_friendInfo.totalStar / (float)G.LOBBY_ADV.starLimit;
		pbStarNum.value = barVal;
	}
	private void InitCharacterView(DUser _friendInfo)
	{
		cubieView.CreateModel(_friendInfo.carMid);
	}
	private void InitPetView(DUser _friendInfo)
	{
		petView.CreateModel(_friendInfo.petMid);
	}
	private void InitPicture(DUser _friendInfo)
	{
		pictureSetter.Set (_friendInfo);
	}

	private void Click_Close()
	{
		Close ();
	}

	/// <summary>
	/// After the nickname popup closes, the name label is refreshed from G.ME, the local player,
	/// not from the friend shown.
	/// </summary>
	private void OnClick_Nickname()
	{
		var panel = PopupControl.OpenPopup(TYPE_POPUP.nickname, this.gameObject);
		panel.OnClosePanel = () => InitName(G.ME);
	}
}
