// Stand-in for the Unity engine: renderers, materials, sprites, particles and the scene's
// render settings. Nothing is drawn; each keeps the state scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Texture mainTexture { get; set; }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get
            {
                Color color;
                return colors.TryGetValue("_Color", out color) ? color : Color.white;
            }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }
    }

    /// <summary>A renderer holds shared materials; material/materials give its own copies, made once.</summary>
    public class Renderer : Component
    {
        private Material[] shared = { new Material() };
        private Material[] instances;

        public bool enabled { get; set; } = true;

        public int sortingLayerID { get; set; }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                shared = new[] { value };
                instances = null;
            }
        }

        public Material material
        {
            get
            {
                Material[] own = materials;
                return own.Length > 0 ? own[0] : null;
            }
            set { materials = new[] { value }; }
        }

        public Material[] materials
        {
            get
            {
                // Unlike Unity, shared keeps the originals, so sharedMaterial still returns the
                // uncopied material after the copies are made; in Unity the renderer starts using
                // the instance and sharedMaterial returns it.
                if (instances == null)
                {
                    instances = new Material[shared.Length];
                    for (int i = 0; i < shared.Length; i++)
                    {
                        instances[i] = shared[i] == null ? null : new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    }
                }
                return instances;
            }
            set
            {
                shared = (Material[])value.Clone();
                instances = (Material[])value.Clone();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class ParticleSystem : Component
    {
        private bool loop = true;
        private ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>The main settings; a view onto its particle system, as in the engine.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool loop
            {
                get { return system.loop; }
                set { system.loop = value; }
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get { return system.simulationSpace; }
                set { system.simulationSpace = value; }
            }
        }
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

        public static Color fogColor { get; set; } = Color.grey;

        public static float fogDensity { get; set; } = 0.01f;

        public static Material skybox { get; set; }
    }

    public class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    /// <summary>Layers by name: the engine's built-in ones and those the project adds.</summary>
    public struct LayerMask
    {
        /// <summary>
        /// Only the built-in layers are listed, so a layer the project defines gives -1 here, where
        /// Unity returns its number.
        /// </summary>
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }
    }

    /// <summary>Sorting layers by name; each name is given an id the first time it is asked for.</summary>
    public struct SortingLayer
    {
        private static readonly List<string> names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            // Unity does not add sorting layers at run time; here any unknown name is added and
            // given the next index as its id.
            if (!names.Contains(name))
            {
                names.Add(name);
            }
            return names.IndexOf(name);
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public float time { get; set; }

        public float value { get; set; }

        public float inTangent { get; set; }

        public float outTangent { get; set; }
    }

    /// <summary>A curve through its keys, evaluated as cubic Hermite segments with the keys' tangents.</summary>
    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// The array is kept as given, neither copied nor sorted by time, and this getter returns
        /// it too, so editing its elements changes the curve; Unity sorts keys on assignment and
        /// its getter returns a copy, while Evaluate here expects times in ascending order.
        /// </summary>
        public Keyframe[] keys { get; set; }

        public int length
        {
            get { return keys.Length; }
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1];
                Keyframe b = keys[i];
                if (time <= b.time)
                {
                    float dt = b.time - a.time;
                    float t = dt == 0f ? 0f : (time - a.time) / dt;
                    float t2 = t * t;
                    float t3 = t2 * t;
                    return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                        + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
