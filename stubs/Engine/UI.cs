// Stand-in for the game engine: UI components and scenes. There are no scene files, so loading a
// scene switches its name, restarts the level's time and tells every live component.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = new Color(0f, 0f, 0f, 1f);
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }

    public class Button : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            active = new Scene { name = sceneName };
            Time.timeSinceLevelLoad = 0f;
            foreach (Component component in GameObject.LiveComponents())
                component.Send("OnLevelWasLoaded");
        }
    }
}
