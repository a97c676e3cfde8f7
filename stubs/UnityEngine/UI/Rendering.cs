// Stand-in for UnityEngine's Renderer, Material, ParticleSystem and Canvas (Unity does not run here): nothing is drawn or simulated; they keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Renderer owner;    // the renderer this is the instance of (see Renderer.material)

        internal Material() { name = "Default-Material"; colors["_Color"] = Color.white; }
        internal Material(Material source) {
            name = source.name + " (Instance)";
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get => colors.TryGetValue("_Color", out var c) ? c : default; set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component {
        Material shared;
        public bool enabled { get; set; } = true;
        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material {
            get {
                if (shared == null || shared.owner != this) {
                    shared = shared == null ? new Material() : new Material(shared);
                    shared.owner = this;
                }
                return shared;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component {
        bool emitting = true;

        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }
        public Color startColor { get; set; } = Color.white;
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        // As in Unity, Play reaches the particle systems below this one too.
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
        public void Emit(int count) { particleCount += count; }
    }

    public class Canvas : Behaviour {
        public Camera worldCamera { get; set; }
    }
}
