// Stand-in for UnityEngine's built-in components and assets: Camera, renderers, Material, Texture,
// Sprite, AudioClip, AudioSource, Animator, Animation, ParticleSystem. They only keep state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; } = Color.black;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.cameras)
                    if (c.enabled && !c.destroyed && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        /// <summary>
        /// Always maps as an unrotated orthographic camera looking along +z, whatever orthographic
        /// holds. Unity uses the camera's real projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 cam = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(
                cam.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                cam.y + (p.y / Screen.height * 2f - 1f) * orthographicSize,
                cam.z + p.z);
        }
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get { return mat ?? (mat = new Material()); } }

        internal override void ResetAsCopy(GameObject owner)
        {
            base.ResetAsCopy(owner);
            if (mat != null) mat = mat.Copy();
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.clear; }

        internal Material Copy()
        {
            Material m = (Material)CloneObject();
            m.textures = new Dictionary<string, Texture>(textures);
            m.colors = new Dictionary<string, Color>(colors);
            return m;
        }
    }

    public class Texture : Object { public Texture() { } }

    public class Sprite : Object { public Sprite() { } }

    public class AudioClip : Object { public AudioClip() { } }

    public class AudioSource : Behaviour
    {
        public int playCount;
        public float pitch { get; set; } = 1f;

        public void Play() { playCount++; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed { get; set; } = 1f;
        // The behaviours on this animator's states. In Unity they come from the controller asset;
        // here the host adds them, and fires their callbacks as it fires clip events.
        public List<StateMachineBehaviour> stateBehaviours = new List<StateMachineBehaviour>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

        internal override void ResetAsCopy(GameObject owner)
        {
            base.ResetAsCopy(owner);
            bools = new Dictionary<string, bool>(bools);
        }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string currentClip;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        /// <summary>
        /// Play always returns true and only records the name. Unity returns false when the clip
        /// can't be played.
        /// </summary>
        public bool Play(string name) { currentClip = name; return true; }
        public void CrossFade(string name) { currentClip = name; }

        internal override void ResetAsCopy(GameObject owner)
        {
            base.ResetAsCopy(owner);
            Dictionary<string, AnimationState> old = states;
            states = new Dictionary<string, AnimationState>();
            foreach (var kv in old) states[kv.Key] = new AnimationState { name = kv.Key, speed = kv.Value.speed };
        }
    }

    public class ParticleSystem : Component
    {
        [Obsolete("startColor is obsolete in Unity 2017+")]
        public Color startColor { get; set; } = Color.white;
        [Obsolete("startSpeed is obsolete in Unity 2017+")]
        public float startSpeed { get; set; } = 5f;
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }

        public void Play() { isPlaying = true; }
        public void Clear() { particleCount = 0; }
        /// <summary>
        /// Particles never expire here, and Play emits none, so particleCount changes only through
        /// Emit and Clear. In Unity a playing system emits by itself, and its particles die after
        /// their lifetime.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
    }
}
