/*
 * Skill icon shown only when G.ME.cubieCollectionSkill.show2 is true, drawn with the matching
 * icon2 sprite name.
 */
using UnityEngine;



public class MyCubieCollectionBonusIcon : SkillIconBase
{
	#region SkillIconBase overrides

	public override bool IsEnabled()
	{
		return G.ME.cubieCollectionSkill.show2;
	}

	protected override string GetIconName()
	{
		return G.ME.cubieCollectionSkill.icon2;
	}
	
	#endregion
}
