// Stands in for the engine's assets and media components: Material, Shader, Sprite, AudioClip,
// TextAsset, Renderer (Mesh, SkinnedMesh, Trail), Camera, Animator, Animation, AudioSource and
// ParticleSystem. They keep what is set on them; nothing is rendered, animated or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // A shader is known by its name alone here.
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        // A copy of the source material, as the engine makes.
        public Material(Material source) { shader = source.shader; name = source.name; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }

        public override string ToString() => text;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        bool ownMaterial;

        // Reading it first makes this renderer's own copy of the shared material, as the engine does.
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera", else null.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        // A trigger is a bool parameter that stays set until a transition uses it; none runs here.
        public void SetTrigger(string name) { bools[name] = true; }
    }

    public class Animation : Behaviour
    {
        string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name) => playing == name;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        // withChildren also plays (stops) the particle systems below this one.
        public void Play(bool withChildren = true) { Set(true, withChildren); }
        public void Stop(bool withChildren = true) { Set(false, withChildren); }

        void Set(bool play, bool withChildren)
        {
            isPlaying = play;
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                    child.isPlaying = play;
        }
    }
}
