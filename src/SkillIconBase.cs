/*
 * Base for skill icons: each subclass decides visibility through IsEnabled and supplies a sprite
 * name that Set writes to the icon.
 */
using UnityEngine;



public abstract class SkillIconBase : MonoBehaviour
{
	#region Inspector variables

	[SerializeField]
	private UISprite icon;
	
	#endregion



	#region public functions
	
	public abstract bool IsEnabled();

	protected abstract string GetIconName();

	public void Set()
	{
		icon.spriteName = GetIconName();
	}
	
	#endregion
}
