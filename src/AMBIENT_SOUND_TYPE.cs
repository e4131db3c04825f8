/// <summary>
/// Ambient loop of a stage (track data column 6); SoundManager loads Sound/AS/AS_&lt;name&gt;. None plays nothing.
/// </summary>
public enum AMBIENT_SOUND_TYPE
{
	None = 0,
}
