/*
 * A confirmation popup that adds nothing to PanelConfirmBase.
 */
using UnityEngine;

public class PanelEventRewardConfirm : PanelConfirmBase
{
}
