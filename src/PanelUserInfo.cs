/*
 * Shows another player's profile from a DUserPvp once the open tween starts: name, car and pet
 * images, stage, league, rank, owned counts and overall collection percentage.
 */
using UnityEngine;

public class PanelUserInfo : BasePanel
{
    #region Inspector
    [SerializeField]
    private UILabel lblName;
    [SerializeField]
    private UITexture texCar;
    [SerializeField]
    private UITexture texPet;
    [SerializeField]
    private UILabel lblStage;
    [SerializeField]
    private UILabel lblLeague;
    [SerializeField]
    private UILabel lblRank;
    [SerializeField]
    private UILabel lblCarCount;
    [SerializeField]
    private UILabel lblPetCount;
    #endregion

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();
    }

    public void Init( DUserPvp _info )
    {
		StartTweenDelay(() =>
		{
	        lblName.text = _info.name;
	        // Both textures are set only when texCar is assigned.
	        if (null != texCar)
	        {
	            ResourceUtil.SetTexture( texCar, PrefabUtil.GetCarImg( _info.carMid ) );
	            ResourceUtil.SetTexture( texPet, PrefabUtil.GetPetImg( _info.petMid ) );
	        }

	        lblStage.text = string.Format( "Adventure Clear - {0}", _info.finalClearedStageId );
			lblLeague.text = string.Format( "Race League - {0}", _info.leagueId );
			lblRank.text = string.Format( "Race Rank - {0}", _info.rank );
			lblCarCount.text = string.Format( "{0} / {1}", _info.carCount, Singleton<TableCardCar>.instance.count );
			lblPetCount.text = string.Format( "{0} / {1}", _info.petCount, Singleton<TableCardPet>.instance.count );
			// Owned cars and pets over all table entries, times 100, in N2 format. Example: (10 +
			// 5) / (40 + 20) * 100 gives "25.00", added as a second line of the stage label.
			lblStage.text += string.Format( "\ncollection - {0}%", ( ( (float)( _info.carCount + _info.petCount ) / (float)( Singleton<TableCardCar>.instance.count + Singleton<TableCardPet>.instance.count ) ) * 100 ).ToString("N2") );
		});
    }

	public void OnClick_Close() 
	{
		DestroyWithTween();
	}
}
