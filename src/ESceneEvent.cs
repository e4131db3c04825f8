/// <summary>
/// A scene started (sent by SceneBase.InitScene).
/// </summary>
public class ESceneEvent : EventBase
{
	public TYPE_SCENE sceneType;
}
