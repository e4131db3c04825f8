/*
 * Shows one inventory group as scroll rows of up to three sub items, and keeps one item marked as
 * focused. Every entry point first rebuilds the data from the group's inventory list with
 * SetInvenItemDatas. It then sets the focus flags and hands the row list to ScrollViewBase, then
 * updates the down arrow. Clicks move the focus flag and redraw focus on the rows already shown.
 * Character or pet changes re-apply the same row list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// インベントリグループ一覧アイテムのリスト基底
/// </summary>
public abstract class InvenGroupDetailListBase : ScrollViewBase
{
	/// <summary>
	/// Largest number of sub items packed into one row by SetInvenItemDatas.
	/// </summary>
	protected readonly int ITEM_SUB_NUM = 3;
	/// <summary>
	/// Returned by GetItemVisualSize as the size of one row.
	/// </summary>
	[SerializeField] private int itemVisualSize = 200;

	/// <summary> スクロールの表示域定義パネル </summary>
	[SerializeField] private UIPanel clipAreaPanel = null;

	/// <summary> 表示域定義パネルのスケール調整参照ターゲットウィジェット </summary>
	[SerializeField] private UIWidget clipAreaScaleRefTarget = null;

	/// <summary> 表示域定義パネルのスケール加算値 </summary>
	[SerializeField] private int clipAreaDeltaScale = 0;

	/// <summary> スクロールが下限に達する際に表示する矢印 </summary>
	[SerializeField] private GameObject scrollDownArrow = null;

	/// <summary>
	/// One InvenGroupDetailListItem.Data per row, with dataID counting 0, 1, 2… in row order.
	/// </summary>
	protected List<ScrollViewItemBase.DataBase> invenItemDatas = null;
	/// <summary>
	/// Flat list of every sub item in inventory order; the rows hold these same objects, so focus
	/// flags set here are what the rows carry.
	/// </summary>
	protected List<InvenGroupDetailItemSubBase.DataBase> invenItemSubDataList = null;
	/// <summary> グループ一覧の元データ </summary>
	protected PanelInvenBase inven = null;

	/// <summary> フォーカス対象のPID </summary>
	private int focusPID = -1;

	/// <summary> 各サブ要素の表示Prefabのパス取得 </summary>
	protected abstract string GetItemPrefabPath();

	/// <summary> 各サブ要素のデータ作成 </summary>
	/// <param name="_invenData"> 初期化に使用するインベントリデータ </param>
	protected abstract InvenGroupDetailItemSubBase.DataBase CreateItemSubData(PanelInvenBase.DataBase _invenData);

//-------------------------------------------------- Public.

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_inven"> リストの初期化元となるインベントリ情報 </param>
	/// <param name="_gid"> リスト表示対象GID </param>
	/// <param name="_pid"> フォーカス上げ対象となるPID </param>
	public void Init( PanelInvenBase _inven, int _gid, int _pid )
	{
		inven = _inven;
		// Registered before InitWithSortToShowTarget runs, so the clip height is already set when
		// the base class calls it.
		this.onBeforeCreatingItems = () => {
			InitClipAreaScale();
		};
		// Must run first: GetDataID and SetFocusData read the lists it builds.
		SetInvenItemDatas( _gid );
		SetFocusData( _pid );
		InitWithSortToShowTarget( GetItemPrefabPath(), invenItemDatas, GetDataID( _pid ) );
		SetScrollMark();
	}

	/// <summary>
	/// 最初のアイテムにフォーカスを設定
	/// </summary>
	public void SetWithFirstItemFocus( int _gid )
	{
		SetInvenItemDatas( _gid );
		SetFocusDataOfFirstItemInGroup();
		SetDataList( invenItemDatas );
		SetScrollMark();
	}

	/// <summary>
	/// 報酬インベントリのアイテムにフォーカスを設定
	/// </summary>
	public void SetWithRewardItemFocus( int _gid )
	{
		SetInvenItemDatas( _gid );
		// The reward item's PID must be in this group, or GetDataID and SetFocusData get index -1
		// and throw.
		int pid = inven.GetRewardInvenData().GetPID();
		SetFocusData( pid );
		SetDataList( invenItemDatas );
		SetScrollMark();
		// Scrolls to the row holding the reward item once the data list is in place.
		SortToShowPerfectly( GetDataID( pid ) );
	}

	/// <summary>
	/// 表示されている要素のNewマークを更新
	/// </summary>
	public void UpdateNewMark()
	{
		// Only rows currently in itemList are touched.
		for( int i = 0; i < itemList.Count; i++ )
		{
			( itemList[i] as InvenGroupDetailListItem ).SetNewMark();
		}
	}

//-------------------------------------------------- Unity callback.

	void Awake()
	{
		// Cubie and pet changes share one handler; OnDestroy removes these same three listeners.
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CLICK_GROUP_DETAIL_LIST_ITEM, this.OnClickGroupDetailListItem );
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCharacterOnUI );
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CHANGE_MY_PET_ON_UI, OnChangeMyCharacterOnUI );
	}

	void OnDestroy()
	{
		if( G.ED != null )
		{
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CLICK_GROUP_DETAIL_LIST_ITEM, this.OnClickGroupDetailListItem );
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCharacterOnUI );
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CHANGE_MY_PET_ON_UI, OnChangeMyCharacterOnUI );
		}
	}

//-------------------------------------------------- Privates.

	/// <summary>
	/// 表示域定義パネルのスケール初期化
	/// </summary>
	private void InitClipAreaScale()
	{
		// Example: a reference height of 600 with delta -20 gives 580, which replaces only the
		// fourth (w) component of the clip region; x, y and z are kept.
		float clipAreaScale = clipAreaScaleRefTarget.height + clipAreaDeltaScale;
		clipAreaPanel.baseClipRegion = new Vector4( clipAreaPanel.baseClipRegion.x, clipAreaPanel.baseClipRegion.y, clipAreaPanel.baseClipRegion.z, clipAreaScale );
	}

	/// <summary> アイテム表示サイズ取得 </summary>
	protected override int GetItemVisualSize()
	{
		return itemVisualSize;
	}

	/// <summary>
	/// 表示要素の基準となるデータIDの取得
	/// </summary>
	/// <param name="_pid"> フォーカスが当たる事になるPID </param>
	private int GetDataID( int _pid )
	{
		// Finds the row that contains the PID; a PID not in the group gives -1 and the indexer
		// throws.
		int index = invenItemDatas.FindIndex( e => ( e as InvenGroupDetailListItem.Data ).IsSubData( _pid ) );
		return invenItemDatas[index].dataID;
	}

	/// <summary>
	/// スクロールマークの表示設定
	/// </summary>
	private void SetScrollMark()
	{
		// The arrow stays hidden only while IsAllItemInClipArea(20.0f) reports that every item
		// fits.
		scrollDownArrow.SetActive( !IsAllItemInClipArea( 20.0f ) );
	}

	/// <summary>
	/// リストされるインベントリアイテム情報の生成
	/// </summary>
	/// <param name="_gid"> リスト化するインベントリのGID </param>
	private void SetInvenItemDatas( int _gid )
	{
		invenItemDatas = new List<ScrollViewItemBase.DataBase>();

		// Each entry is made by the subclass's CreateItemSubData, in the order the group list
		// gives.
		invenItemSubDataList = ConvertToItemSubDataList( inven.GetInvenDataList( _gid ) );

		// A copy, so the rows can be built by taking items off the front without emptying
		// invenItemSubDataList.
		List<InvenGroupDetailItemSubBase.DataBase> subList = new List<InvenGroupDetailItemSubBase.DataBase>( invenItemSubDataList );

		// Example: 7 sub items give rows 0, 1 and 2 with 3, 3 and 1 items; an empty group gives no
		// rows.
		int id = 0;
		while( subList.Count != 0 )
		{
			InvenGroupDetailListItem.Data itemData = new InvenGroupDetailListItem.Data( id++ );
			itemData.subDataList = new List<InvenGroupDetailItemSubBase.DataBase>();
			for( int i = 0; i < ITEM_SUB_NUM; i++ )
			{
				if( subList.Count == 0 ) { break; }
				itemData.subDataList.Add( subList[0] );
				subList.RemoveAt( 0 );
			}
			invenItemDatas.Add( itemData );
		}
	}

	/// <summary>
	/// GID毎に分けたサブ要素データ一覧に変換
	/// </summary>
	/// <param name="_itemSubDataList"> 元データ </param>
	protected Dictionary<int, List<InvenGroupDetailItemSubBase.DataBase>> SortItemSubDataListByGID( List<InvenGroupDetailItemSubBase.DataBase> _itemSubDataList )
	{
		// Items keep their input order inside each GID list; a GID gets a list only when at least
		// one item has it.
		Dictionary<int, List<InvenGroupDetailItemSubBase.DataBase>> dic = new Dictionary<int, List<InvenGroupDetailItemSubBase.DataBase>>();
		int key = -1;
		for( int i = 0; i < _itemSubDataList.Count; i++ )
		{
			key = _itemSubDataList[i].invenData.GetGID();
			if( !dic.ContainsKey( key ) ) { dic.Add( key, new List<InvenGroupDetailItemSubBase.DataBase>() ); }
			dic[key].Add( _itemSubDataList[i] );
		}
		return dic;
	}

	/// <summary>
	/// サブ要素一覧に変換
	/// </summary>
	/// <param name="_invenDataList"> 変換するもと一覧 </param>
	protected List<InvenGroupDetailItemSubBase.DataBase> ConvertToItemSubDataList( List<PanelInvenBase.DataBase> _invenDataList )
	{
		List<InvenGroupDetailItemSubBase.DataBase> dataList = new List<InvenGroupDetailItemSubBase.DataBase>();
		for( int i = 0; i < _invenDataList.Count; i++ )
		{
			dataList.Add( CreateItemSubData( _invenDataList[i] ) );
		}
		return dataList;
	}

	/// <summary>
	/// フォーカス対象を、一覧の最初のアイテムに設定
	/// </summary>
	private void SetFocusDataOfFirstItemInGroup()
	{
		// -1 means no owned item has been found yet.
		int pid = -1;
		InvenGroupDetailListItem.Data itemData = null;

		// 持っているアイテムが見つかればそのデータをフォーカスに設定
		for( int i = 0; i < invenItemDatas.Count; i++ )
		{
			itemData = invenItemDatas[i] as InvenGroupDetailListItem.Data;
			pid = itemData.FindFirstHasPid();
			if( pid != -1 ) { break; }
		}

		// 持っているアイテムが見つからなければ一覧の最初をフォーカスに設定
		if( pid == -1 )
		{
			// Needs at least one row; with an empty group invenItemDatas[0] throws.
			itemData = invenItemDatas[0] as InvenGroupDetailListItem.Data;
			pid = itemData.GetFirstSubData().invenData.GetPID();
		}

		SetFocusData( pid );
	}

	/// <summary>
	/// フォーカス情報の設定
	/// </summary>
	/// <param name="_pid"> フォーカスを当てる要素のPID </param>
	private void SetFocusData( int _pid )
	{
		// All flags are cleared first so exactly one item is focused afterwards.
		for( int i = 0; i < invenItemSubDataList.Count; i++ )
		{
			invenItemSubDataList[i].focus = false;
		}
		int index = invenItemSubDataList.FindIndex( e => e.invenData.GetPID() == _pid );
		// The PID must belong to this group; otherwise FindIndex gives -1 and this throws.
		invenItemSubDataList[index].focus = true;
		focusPID = _pid;
	}

	/// <summary>
	/// リストのフォーカス表示処理
	/// </summary>
	private void SetFocus()
	{
		for( int i = 0; i < itemList.Count; i++ )
		{
			( itemList[i] as InvenGroupDetailListItem ).SetFocus();
		}
	}

//-------------------------------------------------- Event receiver.

	/// <summary>
	/// クリックイベントの受信
	/// </summary>
	private void OnClickGroupDetailListItem( EUIEvent _e )
	{
		int pid = _e.id;
		// A click on the already focused item changes nothing.
		if( focusPID == pid ) { return; }
		SetFocusData( pid );
		// Redraws focus on the displayed rows from the flags just set.
		SetFocus();
	}

    /// <summary>
    /// 自機変更時の受信
    /// </summary>
    private void OnChangeMyCharacterOnUI( EUIEvent _e )
    {
        // Re-applies the existing rows without rebuilding them, passing false to SetDataList.
        SetDataList( invenItemDatas, false );
    }
}
