// Stand-in for the Unity engine (not Unity's code): animator parameters, audio state, the main
// camera's viewport, materials, renderers, sprites, textures and particle systems. Nothing is drawn
// or heard; each keeps the state its callers set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized]
        private Dictionary<int, object> _values = new Dictionary<int, object>();

        /// <summary>
        /// The same name gives the same id in every run.
        /// </summary>
        public static int StringToHash(string name)
        {
            var hash = 17;
            foreach (var c in name)
                hash = hash * 31 + c;
            return hash;
        }

        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public void SetInteger(int id, int value) => _values[id] = value;
        public void SetTrigger(int id) => _values[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public float GetFloat(string name) => _values.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0;
        public int GetInteger(string name) => _values.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0;
        public bool GetBool(string name) => _values.TryGetValue(StringToHash(name), out var v) && v is bool b && b;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volume = 1)
        {
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// Perspective with a 60 degree vertical field of view and a 16:9 screen; z is the distance.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var halfHeight = v.z * MathF.Tan(30 * Mathf.Deg2Rad);
            var local = new Vector3((v.x - 0.5f) * 2 * halfHeight * 16 / 9, (v.y - 0.5f) * 2 * halfHeight, v.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Material : Object
    {
        [NonSerialized]
        private Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Color color = new Color(1, 1, 1);

        public void SetFloat(int id, float value) => _floats[id] = value;
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0;

        public override string ToString() => name + string.Concat(_floats.Select(f => $" {Shader.names[f.Key]}={f.Value:0.###}"));
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Shader : Object
    {
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public static int PropertyToID(string name)
        {
            names[Animator.StringToHash(name)] = name;
            return Animator.StringToHash(name);
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public struct ParticleCollisionEvent
    {
        public Component colliderComponent;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        /// <summary>
        /// Fills one event for a collision with other's collider that the host reported.
        /// </summary>
        public int GetCollisionEvents(GameObject other, List<ParticleCollisionEvent> events)
        {
            events.Clear();
            var collider = other.GetComponent<Collider>();
            if (collider != null)
                events.Add(new ParticleCollisionEvent { colliderComponent = collider });
            return events.Count;
        }
    }
}
