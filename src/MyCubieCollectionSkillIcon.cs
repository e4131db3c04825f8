/*
 * Skill icon gated by G.ME.cubieCollectionSkill.show1 and drawn with its icon1 sprite name when
 * SkillIconBase.Set runs.
 */
using UnityEngine;



public class MyCubieCollectionSkillIcon : SkillIconBase
{
	#region SkillIconBase overrides

	public override bool IsEnabled()
	{
		return G.ME.cubieCollectionSkill.show1;
	}

	protected override string GetIconName()
	{
		return G.ME.cubieCollectionSkill.icon1;
	}
	
	#endregion
}
