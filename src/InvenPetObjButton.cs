/*
 * Ties the inherited notice-button behaviour to the CHANGE_NEW_COMPLETED_COLLECTION_NUM_PET event
 * through its one override.
 */
using UnityEngine;



public class InvenPetObjButton : NoticeObjectButton
{
	#region NoticeObjectButton override

	protected override CubieEventType GetNoticeEventType()
	{
		return CubieEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM_PET;
	}

	#endregion
}
