/*
 * Spawns one 3D model per entry of a collection group under fixed pivot transforms. Models the
 * player does not own are greyed out and kept still, and each pivot's select button is wired to
 * open an info popup for its entry. SetData first tears down the previous set through
 * RemoveAllObject, then builds the new one. Each spawned model is announced with a create event
 * carrying its pivot index, and teardown sends one remove-all event, so listeners keyed on those
 * events stay in step. Awake must run before SetData, because selectBtnList is filled there and
 * ResetSelectButton iterates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionCharacterView : MonoBehaviour {
	#region Serialize Field
	[SerializeField] private UIButton btnPrev;
	[SerializeField] private UIButton btnNext;
    /// <summary>
    /// Pivot k holds the model for data entry Count-1-k. Each pivot is expected to have children
    /// named "Shadow" and "Btn", which are looked up by name.
    /// </summary>
    [SerializeField] private List<Transform> pivotList = new List<Transform>();
	#endregion
    
	#region Private Field
	/// <summary>
	/// Null until the first SetData and again after each teardown; RemoveAllObject treats null as
	/// meaning no models are spawned.
	/// </summary>
	private List<GameObject> characterList;
    private List<UIButton> selectBtnList;
    private PanelCollection.CollectionGroup data;
	#endregion
	
	public void SetData( PanelCollection.CollectionGroup _collectionData ) {
        data = _collectionData;

        // Old models are cleared and every button is rebound to a no-op first, so pivots not
        // reached by this group's entries keep no click handler from a previous group.
        RemoveAllObject();
        ResetSelectButton();
        characterList = new List<GameObject>();
        for ( int i = 0; i < data.dataGroup.Count; i++ ) {
            string modelName = string.Empty;
            if ( data.dataGroup[i].type == PanelCollection.CollectionItemType.Character ||
                 data.dataGroup[i].type == PanelCollection.CollectionItemType.CompleteCharGacha ) {
                modelName = PrefabUtil.GetCarModel( data.dataGroup[i].mid );
            }
            else {
                modelName = PrefabUtil.GetPetModel( data.dataGroup[i].mid );
            }
            var character = Instantiate( ResourceUtil.Load<GameObject>( modelName ) ) as GameObject;

            // Example: with 3 entries, entry 0 goes to pivot 2 and entry 2 goes to pivot 0.
            int listIndex = data.dataGroup.Count - 1 - i;
            character.transform.SetParent( pivotList[listIndex] );  // 가차결과 Dictionary 순서의 반대 순서로 element가 들어가 있으므로, 반대 순서로 입력
            character.transform.localPosition = Vector3.zero;
            character.transform.localRotation = Quaternion.identity;
            character.transform.localScale = Vector3.one;

            Transform shadow = pivotList[listIndex].FindChild( "Shadow" );
            shadow.gameObject.SetActive( true );
            
            if ( !data.dataGroup[i].has )
                SingletonMB<MaterialColorManager>.instance.ChangeIntoGrey( character );

            SetCharacterAni( character, data.dataGroup[i].has );

            // Copied into a fresh local on each pass so each delegate captures its own index
            // rather than the shared loop variable.
            int dataIndex = i;
            EventDelegate.Set( selectBtnList[listIndex].onClick, delegate() { OnClick_Item( dataIndex ); } );

            characterList.Add( character );

            G.ED.DispatchEvent( EventCreator.CreateObjOnCollectionStage( character.transform, data.dataGroup[i].name, data.dataGroup[i].has, data.dataGroup[i].IsRewardItem() , listIndex, data.dataGroup[i].grade ) );
        }
    }

    public void UpdateCollectionState( PanelCollection.CollectionGroup _data ) {
        data = _data;

        // Refreshes only the model added last, which is the one for the group's final entry on
        // pivot 0. It takes ownership from GetCompleteGachaData and restores that model's
        // materials.
        GameObject character = characterList[characterList.Count - 1];
        SetCharacterAni( character, data.GetCompleteGachaData().has );
        SingletonMB<MaterialColorManager>.instance.RevertMaterial( character );
    }

    private void Awake() {
        // 버튼
        EventDelegate.Set( btnPrev.onClick, OnClick_Prev );
        EventDelegate.Set( btnNext.onClick, OnClick_Next );
        
        InitSelectButton();
    }

    private void OnDestroy() {
        RemoveAllObject();
    }

    private void RemoveAllObject() {
        if ( characterList == null )
            return;

        // Each model's materials are reverted before it is destroyed, pairing with the
        // ChangeIntoGrey call made in SetData.
        for ( int i = 0; i < characterList.Count; i++ ) {
            SingletonMB<MaterialColorManager>.instance.RevertMaterial( characterList[i] );            
            Destroy( characterList[i] );
        }

        // Every shadow is hidden, not only the ones in use; SetData re-enables one per spawned
        // model.
        for ( int i = 0; i < pivotList.Count; i++ ) {
            Transform shadow = pivotList[i].FindChild( "Shadow" );
            shadow.gameObject.SetActive( false );
        }

        characterList.Clear();
        characterList = null;

        G.ED.DispatchEvent( EventCreator.RemoveAllCollectionObj() );
    }

    private void InitSelectButton() {
        selectBtnList = new List<UIButton>();

        for ( int i = 0; i < pivotList.Count; i++ ) {
            UIButton btn = pivotList[i].FindChild( "Btn" ).GetComponent<UIButton>();
            selectBtnList.Add( btn );
        }
    }

    /// <summary>
    /// Expects an Animation component in the model's children with a "Run" clip.
    /// </summary>
    private void SetCharacterAni( GameObject _character, bool _has ) {
        Animation characterAni = _character.GetComponentInChildren<Animation>();

        if ( _has ) {    // 보유
            characterAni.enabled = true;
            characterAni.Play( "Run" );
        }
        else {
            // 아직 보유 중이 아니면 그레이스케일, 애니메이션 삭제
            characterAni.enabled = false;
        }
    }

    private void ResetSelectButton() {
        for ( int i = 0; i < selectBtnList.Count; i++ ) {
            // EventDelegate.Set replaces the whole handler list, so binding an empty delegate
            // disarms the button without removing it.
            EventDelegate.Set( selectBtnList[i].onClick, delegate() { return; } );
        }
    }

    private void OnClick_Item( int _dataIndex ) {
        PanelCollectionItemInfo popup = PopupControl.OpenPopup( TYPE_POPUP.collectionItemInfo, base.gameObject ) as PanelCollectionItemInfo;
		// The index points into data.dataGroup, not the pivot list, so the popup shows the entry
		// that was spawned on the clicked pivot.
		popup.Init( data.dataGroup[_dataIndex] );
    }

    private void OnClick_Prev() {
		// Navigation is not handled here; it is sent out as a global event.
		G.DispatchEvent( EventCreator.ClickCollectionPrev() );
	}
	
	private void OnClick_Next() {
		G.DispatchEvent( EventCreator.ClickCollectionNext() );
    }
}
