/*
 * Maps a list of collection groups onto a fixed set of thumbnail items. All items are hidden in
 * Awake, then Init shows and fills the first N, one per group, passing each its position as its
 * index. SetThumbnail refreshes one item in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionThumbnailView : MonoBehaviour {
	#region Serialize Field
	[SerializeField] private List<CollectionThumbnailItem> thumbnailItemList;
	#endregion
	
	public void Init( List<PanelCollection.CollectionGroup> _dataList ) {
		// The size mismatch is only logged; execution continues into the loop.
		if ( thumbnailItemList.Count < _dataList.Count )
			Debug.LogError( "thumbnailItemList.Count < _dataList.Count" );
		
		for ( int i = 0; i < _dataList.Count; i++ ) {
			NGUITools.SetActive( thumbnailItemList[i].gameObject, true );
            thumbnailItemList[i].Init( i, _dataList[i] );
		}
	}
	
	/// <summary>
	/// The index is the same position Init gave that group.
	/// </summary>
	public void SetThumbnail( int _thumbnailIndex, PanelCollection.CollectionGroup _data ) {
		thumbnailItemList[_thumbnailIndex].SetData( _data );
	}
	
    #region Unity   
    private void Awake() {
		HideAllThumbnail();
	}
	#endregion
	
	private void HideAllThumbnail() {
		for ( int i = 0; i < thumbnailItemList.Count; i++ ) {
			NGUITools.SetActive( thumbnailItemList[i].gameObject, false );
		}
	}
}
