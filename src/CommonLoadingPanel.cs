/*
 * Full-screen loading panel. It shows at once without opening tweens and, through SetRandomStyle,
 * fills itself with a tip prefab, translated labels and a random background colour. The tip is
 * chosen from the adventure stage being played. When no stage is being played, a random stage up
 * to the last cleared one is used instead. OnDisable removes the tip instance so the next use
 * attaches a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CommonLoadingPanel : BasePanel {

	[SerializeField] private UISprite sprBg;
	
	[SerializeField] private UILabel lblMessage;
	[SerializeField] private UILabel lblTip;
	[SerializeField] private UILabel lblLoading;
	[SerializeField] private Transform pivot;

	private readonly int BG_COUNT = 4;

	protected override void InitPanel()
	{
		// The base start is skipped and the three start steps run at once in this call, with no
		// frame delay and no PopupControl.AddPopup from this class; LazyStart still releases the
		// block popup that base.InitPanel opened.
		autoStartTween = false;
		base.InitPanel();

		BeforeLazyStart();
		SetActiveChildren();
		LazyStart();
	}

	/// <summary>
	/// Sets the random style.
	/// </summary>
	public CommonLoadingPanel SetRandomStyle()
	{
		return SetStyle();
	}

	void OnDisable()
	{
		if ( pivot.childCount == 0 ) return;

		// Removes the first child of pivot, the tip SetStyle attached, so tips don't pile up
		// across uses.
		Transform tip = pivot.GetChild( 0 );
		if ( null != tip ) {
			Destroy( tip.gameObject );
		}
	}

	private CommonLoadingPanel SetStyle()
	{
		LoadingTutorial info = GetTutorialInfo();
		if( info != null )
		{
			lblMessage.text = info.GetTip();
			// The tip instance is parented to pivot and reset to its origin at unit scale.
			info.transform.parent = pivot;
			info.transform.localPosition = Vector3.zero;
			info.transform.localScale = Vector3.one;
		}

		lblTip.text = Localization2.Get( "@AD_0211" );		// TIP 이라는 단어 번역.
		lblLoading.text = Localization2.Get( "@AD_0275" );	// 로딩중 이라는 단어 번역.

		int _rndIdx = NGUITools.RandomRange( 1, BG_COUNT );
		switch( _rndIdx )
		{
		case 1 : SetBgColor( ColorUtil.GetColor( 68f, 178f, 229f ) ); break;
		case 2 : SetBgColor( ColorUtil.GetColor( 140f, 194f, 70f ) ); break;
		case 3 : SetBgColor( ColorUtil.GetColor( 68f, 178f, 229f ) ); break;
		case 4 : SetBgColor( ColorUtil.GetColor( 255f, 192f, 0f ) ); break;
		}

		return this;
	}

	private LoadingTutorial GetTutorialInfo()
	{
		LoadingTutorial info = null;
		
		List<string> path = new List<string>()
		{
			"Loading/Combo",
			"Loading/CheckPoint",
			"Loading/Monster1",
			"Loading/RandomBox",
			"Loading/DoubleJump",
			"Loading/BossAttack",
			"Loading/SuperJump",
			"Loading/Pause",
			"Loading/Chaser",
			"Loading/SafeArea",
		};

		int idx = 0;
		
		int adv = G.curPlayingAdvStage;
		if ( adv == 0 ) {
			// Random.Range with ints excludes the maximum; for example, finalClearedStageId 4
			// gives Range(1, 5), a stage from 1 to 4.
			adv = GetRange( 1, G.ME.finalClearedStageId + 1 );
		}
		
		// 팁 정보
		switch(adv)
		{
		case 1:
		case 2:
			idx = 0;					// <콤보>
			break;
		case 3:
			idx = 1;					// <체크포인트>
			break;
		case 4:
			idx = 2;					// <몬스터>
			break;
		case 5:
			idx = GetRange( 0, 3 );
			break;
		case 6:
			idx = 3;
			break;
		case 7:
			idx = 4;
			break;
		case 8:
		case 9:
			idx = GetRange( 0, 5 );
			break;
		case 10:
			idx = 5;
			break;
		case 11:
			idx = 6;
			break;
		case 12:
			idx = GetRange( 0, 7 );
			break;
		case 13:
			idx = 7;
			break;
		case 14:
			idx = GetRange( 0, 8 );
			break;
		case 15:
			idx = 8;
			break;
		case 16:
			idx = GetRange( 0, 9 );
			break;
		case 17:
			idx = 9;
			break;
		default:
			idx = GetRange( 0, 10 );
			break;
		}
		
		// 프리팹을 얻어와 팁 오브젝트 설정
		GameObject tutorial = ResourceUtil.CreateGameObject( path[ idx ] );
		if( tutorial != null )
		{
			info = tutorial.GetComponent<LoadingTutorial>();
		}
		
		return info;
	}
	
	private int GetRange( int _min, int _max )
	{
		// Reseeds Unity's global generator from the current clock ticks before every draw.
		UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
		return UnityEngine.Random.Range( _min, _max );
	}

	private void SetBgColor( Color _c )
	{
		sprBg.color = _c;
	}
}
