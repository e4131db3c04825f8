/*
 * Shows or hides the ad cube count badge from notice events; Init subscribes and starts hidden,
 * OnDestroy unsubscribes.
 */
using UnityEngine;

public class AdCubistalNumChangeReceiver : MonoBehaviour {
	[SerializeField] private GameObject amountNumRoot;
	[SerializeField] private UILabel lblAmount;

	/// <summary>
	/// Starts at -1 so the first notice is never skipped, even when it carries 0.
	/// </summary>
	private int num = -1;

	public void Init() {
		G.ED.AddEventListener<EUIEvent>( CubieEventType.NOTICE_AD_CUBISTAL_NUM , OnNotice );

		amountNumRoot.SetActive( false );
	}

	private void OnDestroy() {
		if ( G.ED != null ) {
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.NOTICE_AD_CUBISTAL_NUM , OnNotice );
		}
	}

	private void OnNotice( EUIEvent _e ) {
		if ( num == _e.num ) {
			return;
		}

		num = _e.num;

		if ( 0 < num ) {
			amountNumRoot.SetActive( true );
			lblAmount.text = num.ToString();
		} else {
			amountNumRoot.SetActive( false );
		}

	}
}
