/// <summary>
/// Tutorial settings: which arrow hint to show, car and arrow animations, an arrow's progress stage
/// and what the camera follows. Sets starting at 1 leave zero unnamed.
/// </summary>
public enum TYPE_TUTORIAL_ARROW
{
	none,
	
	turnCCW,
	turnCW,
	
	jump1,
	jump2,
	jump3,
	
	attack,
	
	teleport,
	
	pause,
	
	fever,
	crash,
	press
}

public enum TYPE_TUTORIAL_CAR_ANIM
{
	Pause = 1,
	Run,
	Skill,
	Jump,
	Jump2,
	Fly,
	Crash,
	Clear,
	Cry,
}

public enum TYPE_TUTORIAL_ARROW_ANIM
{
	None = 0,
	Half,
	Full,
	
	Action1,
	Action1Full,
	Action2,
	Action2Full,
	HowToPlay1,// shows no arrow: the how-to-play panel guides instead
}

public enum TYPE_TUTORIAL_ARROW_PROGRESS
{
	touch = 1,
	end,
	
	touchShow,
	endShow,
	
	touch2,
}

public enum TYPE_TUTORIAL_ARROW_CAMERA_TARGET
{
	none,
	
	arrow,
	car,
}
