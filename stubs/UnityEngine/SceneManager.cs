// Stands in for UnityEngine.SceneManagement: scene loads happen at the end of the frame through EngineHost.sceneBuilder.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly string n;
		internal Scene(string _name) { n = _name; }
		public string name => n;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => Engine.active;
		public static void LoadScene(string _name) => LoadScene(_name, LoadSceneMode.Single);
		/// <summary>
		/// The mode is ignored here; in Unity, Additive keeps the open scenes loaded.
		/// </summary>
		public static void LoadScene(string _name, LoadSceneMode _mode) { Engine.pendingScene = _name; Engine.pendingOp = null; }
		public static AsyncOperation LoadSceneAsync(string _name) => LoadSceneAsync(_name, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string _name, LoadSceneMode _mode)
		{
			var op = new AsyncOperation();
			Engine.pendingScene = _name;
			Engine.pendingOp = op;
			return op;
		}
	}
}
