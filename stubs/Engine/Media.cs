// Stand-in for the game engine: drawing, sprites, animation and audio. Nothing is rendered or
// played; each keeps what was last set.
namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public static class GUI
    {
        public static Color color = new Color(1f, 1f, 1f, 1f);
        public static int depth;
        /// <summary>The texture last drawn.</summary>
        public static Texture drawnTexture;

        public static void DrawTexture(Rect position, Texture image) => drawnTexture = image;
    }

    public enum EventType { Layout, Repaint }

    /// <summary>The GUI event that OnGUI is called for.</summary>
    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; internal set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string playing;

        public void Play(string stateName) => playing = stateName;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
