// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registers with EngineHost.RegisterScene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string m_name;
		public string name { get { return m_name; } }
	}

	public static class SceneManager
	{
		// Destroys what is not kept (DontDestroyOnLoad) and builds the scene; called during a frame it happens at the frame's end.
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }

		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.m_name = EngineHost.s_sceneName;
			return s;
		}
	}
}
