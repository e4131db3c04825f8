/*
 * Skill icon gated by G.ME.petCollectionSkill.show2, using icon2 as its sprite name when
 * SkillIconBase.Set runs.
 */
using UnityEngine;



public class MyPetCollectionBonusIcon : SkillIconBase
{
	#region SkillIconBase overrides

	public override bool IsEnabled()
	{
		return G.ME.petCollectionSkill.show2;
	}

	protected override string GetIconName()
	{
		return G.ME.petCollectionSkill.icon2;
	}
	
	#endregion
}
