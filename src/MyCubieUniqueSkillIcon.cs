/*
 * Skill icon that is always enabled and shows the sprite named by G.ME.car.abIcon.
 */
using UnityEngine;



public class MyCubieUniqueSkillIcon : SkillIconBase
{
	#region SkillIconBase overrides

	public override bool IsEnabled()
	{
		return true;
	}

	protected override string GetIconName()
	{
		return G.ME.car.abIcon;
	}
	
	#endregion
}
