/*
 * Shows name tags for the models on the collection stage, driven entirely by global events. A
 * create event fills the tag at the index it carries, a remove-all event hides every tag, and a
 * reward event updates the tag last marked as a reward. Init must be called to subscribe and hide
 * the tags, and OnDestroy unsubscribes. The tag index comes from the event's sender, so tag slots
 * line up with the stage pivots.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionObjNameTag : MonoBehaviour {

    #region NameTagInfo
    /// <summary>
    /// Scene references for one tag slot, assigned in the inspector.
    /// </summary>
    [System.Serializable]
    private class NameTagInfo
    {
        public GameObject root;
        public UILabel lblName;
        public UISprite tagBG;
    }
    #endregion

	#region Serialize Public
	[SerializeField] private List<NameTagInfo> nameTagList;
	#endregion
	
    #region Private Field
    /// <summary>
    /// Remembers the last tag set up as a reward so the reward event can update it. It is cleared
    /// on reset and stays null until a reward tag is created.
    /// </summary>
    NameTagInfo nameTagInfoForReward = null;
    /// <summary>
    /// InitNameTags walks this many entries, so nameTagList needs at least six elements.
    /// </summary>
    readonly int NAME_TAG_MAX_NUM = 6;
    #endregion

    #region Method Public
    public void Init() {
        AddListeners();
        InitNameTags();
    }
    #endregion

    private void OnDestroy() {
        RemoveListeners();
    }

    #region Method Private
    private void AddListeners() {
        G.ED.AddEventListener<EUIEvent>( CubieEventType.CREATE_OBJ_ON_COLLECTION_STAGE, OnCreateObjOnCollectionStage );
        G.ED.AddEventListener<EUIEvent>( CubieEventType.REMOVE_ALL_COLLECTION_OBJ, OnRemoveAllCollectionObj );
        G.ED.AddEventListener<EUIEvent>( CubieEventType.RECEIVE_COLLECTION_REWARD, OnReceiveCollectionReward );
    }

    private void RemoveListeners() {
        // Guarded so that teardown skips unsubscribing when the dispatcher is null.
        if ( G.ED != null ) {
            G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CREATE_OBJ_ON_COLLECTION_STAGE, OnCreateObjOnCollectionStage );
            G.ED.RemoveEventListener<EUIEvent>( CubieEventType.REMOVE_ALL_COLLECTION_OBJ, OnRemoveAllCollectionObj );
            G.ED.RemoveEventListener<EUIEvent>( CubieEventType.RECEIVE_COLLECTION_REWARD, OnReceiveCollectionReward );
        }
    }

    private void InitNameTags() {
        for ( int i = 0; i < NAME_TAG_MAX_NUM; i++ ) {
            NGUITools.SetActive( nameTagList[i].root, false );
        }
    }

    private void ResetNameTags() {
        nameTagInfoForReward = null;
        // Unlike InitNameTags, this walks the whole list and skips null entries.
        for ( int i = 0; i < nameTagList.Count; i++ ) {
            if ( nameTagList[i] == null )
                continue;

            nameTagList[i].root.SetActive( false );
        }
    }

    // CollectionObjNameTag Object의 UI를 설정하는 함수

    private void SetNameTag( Transform targetTF, string _name, bool _has, bool _reward, int _nameTagIndex, int _grade ) {
        // The index is used directly, so it must fall within nameTagList.
        NameTagInfo nti = nameTagList[_nameTagIndex];
        nti.root.SetActive( true );
        nti.lblName.text = _name;

        SetMark( nti, _has );
        SetGrade( nti, _reward, _grade );

        // Runs after SetGrade, so it overrides the grade sprite. Example: an owned grade-3 item
        // gets "Btn_Name_Lv3", an unowned non-reward grade-3 item gets "Btn_Name_Lv0", and a
        // reward item gets "Btn_Name_LvD".
        if ( !_has && !_reward )
            nti.tagBG.spriteName = "Btn_Name_Lv0";

        if ( _reward )
            nameTagInfoForReward = nti;
    }

    private void SetMark( NameTagInfo _nameTagInfo, bool _has ) {
    }

    private void SetNameTagAlpha( NameTagInfo _nameTagInfo, float _alpha ) {
        Color color = _nameTagInfo.lblName.color;
        color.a = _alpha;
        _nameTagInfo.lblName.color = color;
    }

    private void SetGrade( NameTagInfo _nameTagInfo, bool _reward, int _grade ) {
        if ( _reward )
            _nameTagInfo.tagBG.spriteName = "Btn_Name_LvD"; // 보상은 회색으로
        else
            _nameTagInfo.tagBG.spriteName = string.Format( "Btn_Name_Lv{0}", _grade );
    }

    private void OnCreateObjOnCollectionStage( EUIEvent _e ) {

        // The sender's pivot index doubles as the tag slot index.
        int nameTagInfoIndex = _e.id;
        SetNameTag( _e.objTF, _e.objName, _e.usable, _e.reward, nameTagInfoIndex, _e.grade );
    }

    private void OnRemoveAllCollectionObj( EUIEvent _e ) {
        ResetNameTags();
    }

    private void OnReceiveCollectionReward( EUIEvent _e ) {
        // Depends on a reward tag having been created since the last reset; otherwise
        // nameTagInfoForReward is null.
        SetNameTagAlpha( nameTagInfoForReward, 1.0f );
        SetMark( nameTagInfoForReward, true );
    }
    #endregion
}
