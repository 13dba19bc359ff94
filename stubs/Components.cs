// Stand-in for Unity's built-in components, with no renderer, animation or sound device behind
// them: each keeps what it was last given, and audio counts its plays.
namespace UnityEngine
{
    public class Animator : Component
    {
        public string lastTrigger;

        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public int plays;

        public void Play() => plays++;
        public void PlayOneShot(AudioClip clip) => plays++;
    }

    /// <summary>A blank placeholder with a name.</summary>
    public class Sprite
    {
        public string name;
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color;
    }

    public class Collider2D : Component { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

// The scripts import these and take nothing from them.
namespace UnityEngine.Networking { }
namespace UnityEngine.SceneManagement { }
