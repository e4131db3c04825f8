/// <summary>
/// Confirmation panel adding nothing to PanelConfirmBase but an empty constructor.
/// </summary>
public class PanelInvitationConfirm : PanelConfirmBase
{
    public PanelInvitationConfirm()
    {
	}
}
