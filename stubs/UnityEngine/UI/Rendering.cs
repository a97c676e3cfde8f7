// Stand-in for UnityEngine's Renderer, Material, ParticleSystem and Canvas (Unity does not run here): nothing is drawn or simulated; they keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Renderer owner;    // the renderer this is the instance of (see Renderer.material)

        internal Material() { name = "Default-Material"; colors["_Color"] = Color.white; }
        public Material(Material source) {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component {
        Material shared;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared; set => shared = value; }
        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material {
            get {
                if (shared == null || shared.owner != this) {
                    shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" };
                    shared.owner = this;
                }
                return shared;
            }
            set { shared = value; if (value != null) value.owner = this; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component {
        bool playing, emitting = true;

        public bool isPlaying => playing;
        public int particleCount { get; private set; }
        public Color startColor { get; set; } = Color.white;
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        // withChildren reaches the particle systems below this one, as in Unity.
        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = false; }
        public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }
}
