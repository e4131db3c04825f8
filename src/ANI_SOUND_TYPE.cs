/// <summary>
/// Sounds asked for by animation events; each name is also a SoundType name.
/// </summary>
public enum ANI_SOUND_TYPE
{
	FootStep,
	FootStep_L,
	FootStep_R,
}
