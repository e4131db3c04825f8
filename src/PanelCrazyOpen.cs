/*
 * Shows an unlock notice for a crazy chapter. It has the chapter's cube image, loaded from an
 * asset bundle, and a localized condition with the chapter's unlock star count. Init fills it in
 * and hides it. PlayAct or SkipAct then shows it and stores the callback that runs when it is
 * closed by the button or Escape. Before Init, both run the callback at once.
 */
using UnityEngine;
using DG.Tweening;

public class PanelCrazyOpen : MonoBehaviour
{
	[SerializeField] private UIButton			btnClose;
	[SerializeField] private UILabel			lblOpenCondition;
	[SerializeField] private UITexture			cubeTexture;

	private bool			isCrazyOpen = false;
	private int				crazyID		= 0;

	private System.Action onEnd = delegate {};

	public void Init(int _crazyID)
	{
		crazyID		= _crazyID;
		isCrazyOpen = true;
		InitCrazyCube();
		SetOpenCondition();

		EventDelegate.Set( btnClose.onClick	, OnClick_Close );

		// Starts hidden; only PlayAct or SkipAct shows it.
		gameObject.SetActive( false );
	}

	public void PlayAct(System.Action _onEnd)	// 크레이지 맵 보여주고나서
	{
		if( isCrazyOpen == false)
		{
			_onEnd();
			return;
		}

		onEnd = _onEnd;
		gameObject.SetActive( true );
	}

	public void SkipAct(System.Action _onEnd)
	{
		if( isCrazyOpen == false)
		{
			_onEnd();
			return;
		}

		onEnd = _onEnd;
		gameObject.SetActive( true );
	}

	void Update()
	{
		// Update runs only while the object is active, so Escape acts only while the notice is
		// shown.
		if ( Input.GetKeyDown ( KeyCode.Escape ) )
		{
			OnClick_Close();
		}
	}

	private void InitCrazyCube()
	{
		SingletonMB< AssetBundleManager >.instance.LoadBundle( "lobbykit/crazy", OnLoadCrazyCubeBundle );
	}

	private void OnLoadCrazyCubeBundle( AssetBundle _bundle )
	{
		ResourceUtil.SetTexture( cubeTexture, PrefabUtil.GetCrazyWorldImg( crazyID), "lobbykit/crazy" );
	}
	
	private void SetOpenCondition()
	{
		RowCrazyChapter chapter = Singleton< TableCrazy >.instance.GetChapterInfo( crazyID );
		int starCnt				= chapter.unlockParam;
		
		lblOpenCondition.text	= string.Format( Localization2.Get( "@AD_0160" ), starCnt );
	}

	private void OnClick_Close()
	{
		gameObject.SetActive( false );
		onEnd();
	}
}
