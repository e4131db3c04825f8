/*
 * Skill icon gated by G.ME.petCollectionSkill.show1, using icon1 as its sprite name when
 * SkillIconBase.Set runs.
 */
using UnityEngine;



public class MyPetCollectionSkillIcon : SkillIconBase
{
	#region SkillIconBase overrides

	public override bool IsEnabled()
	{
		return G.ME.petCollectionSkill.show1;
	}

	protected override string GetIconName()
	{
		return G.ME.petCollectionSkill.icon1;
	}
	
	#endregion
}
