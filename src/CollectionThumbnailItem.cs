/*
 * Shows one collection group as a thumbnail: an image of the group's complete-gacha item, a
 * progress count with a fill, and a new mark when a reward is waiting. The state read in SetData
 * drives all three parts. In Reward or Complete, the full-colour image is shown with no count. In
 * any other state, a black silhouette sits under a coloured copy that is filled to match progress.
 * Clicking sends this thumbnail's index as a global event.
 */
using UnityEngine;

public class CollectionThumbnailItem : MonoBehaviour {
	#region Serialize Field
	[SerializeField] private UITexture thumbnail;
    [SerializeField] private UITexture thumbnailDone;
	[SerializeField] private UILabel lblCount;
    [SerializeField] private Color colorDone = Color.white;
	[SerializeField] private GameObject newMark;
	#endregion
	
	#region Private Field
	private PanelCollection.CollectionGroup data;
	
	/// <summary>
	/// Set by Init; if only SetData has ever been called, this stays -1 and OnClick sends -1.
	/// </summary>
	private int index = -1;
	private PanelCollection.CollectionState state = PanelCollection.CollectionState.None;
	#endregion
	
	public void Init( int _index, PanelCollection.CollectionGroup _data ) {
		index = _index;
		SetData( _data );
    }
	
	public void SetData( PanelCollection.CollectionGroup _data ) {
        data = _data;
        state = data.GetCollectionState();

        SetThumbnail();
		SetCount();
		SetNew();
	}

    private void SetThumbnail() {
        PanelCollection.CollectionItemData itemData = data.GetCompleteGachaData();

        string imageName = string.Empty;
        if ( itemData.type == PanelCollection.CollectionItemType.Character ||
             itemData.type == PanelCollection.CollectionItemType.CompleteCharGacha ) {
            imageName = PrefabUtil.GetCarImg( itemData.mid );
        }
        else {
            imageName = PrefabUtil.GetPetImg( itemData.mid );
        }

        ResourceUtil.SetTexture( thumbnail, imageName );
        // Both textures carry the same image; thumbnailDone is the coloured overlay whose fill
        // shows progress.
        ResourceUtil.SetTexture( thumbnailDone, imageName );

        // 완성 단계인 경우 black image가 필요없으므로, thumbnail의 material color 수정
        if ( state == PanelCollection.CollectionState.Reward ||
             state == PanelCollection.CollectionState.Complete )
            thumbnail.color = Color.white;
        else {
            thumbnail.color = Color.black;
            thumbnailDone.color = colorDone;
        }
    }
	
	private void SetCount() {
        if ( state == PanelCollection.CollectionState.Reward ||
             state == PanelCollection.CollectionState.Complete ) {
            NGUITools.SetActive( lblCount.gameObject, false );
            NGUITools.SetActive( thumbnailDone.gameObject, false );
        }
        else {
            NGUITools.SetActive( lblCount.gameObject, true );
            // One entry is left out of the total. Example: a group of 5 entries with 2 owned shows
            // "2 / 4" and a fill of 0.5.
            int totalNum = data.GetTotalNum() - 1;
            lblCount.text = string.Format( "{0} / {1}", data.GetHasNum(), totalNum );

            // N/N 단계가 아니면 게이지 연동
            thumbnailDone.fillAmount = ( ( float )data.GetHasNum() / ( float )totalNum );
        }
	}
	
	private void SetNew() {
		// 보상이 있으면 New 노출
		if ( state == PanelCollection.CollectionState.Reward )
			NGUITools.SetActive( newMark, true );
		else
			NGUITools.SetActive( newMark, false );
	}
	
	/// <summary>
	/// Invoked through NGUI's OnClick message on this object.
	/// </summary>
	private void OnClick() {
		G.DispatchEvent( EventCreator.ClickCollectionThumbnail( index ) );
	}
}
