// A plain stand-in for the Unity engine's built-in components and assets (not Unity's code): nothing is
// drawn, played or simulated beyond what src/ reads back; each records its effect so it can be read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }
    public enum Space { World, Self }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum KeyCode { UpArrow = 273, DownArrow = 274 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute() { }
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    // Drawn by the editor alone.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    // A pinhole camera with a 60 degree vertical field, looking along its forward.
    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's Camera.main takes the first enabled camera tagged MainCamera; this stub ignores
        /// tags and takes any enabled camera.
        /// </summary>
        public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = Screen.height / 2 / MathF.Tan(30 * Mathf.Deg2Rad);
            return new Vector3(Screen.width / 2 + p.x / p.z * scale, Screen.height / 2 + p.y / p.z * scale, p.z);
        }
    }

    public class Animator : Behaviour
    {
        public List<string> triggersSet = new List<string>();
        public void SetTrigger(string name) => triggersSet.Add(name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public int timesPlayed;
        public List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() => timesPlayed++;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public class Texture2D : Object { }

    public class Shader : Object
    {
        static readonly List<Shader> created = new List<Shader>();
        static readonly List<string> propertyNames = new List<string>();

        /// <summary>
        /// Unity's Shader has no public constructor; here constructing one is what makes
        /// Shader.Find return it.
        /// </summary>
        public Shader(string name)
        {
            this.name = name;
            created.Add(this);
        }

        public static Shader Find(string name) => created.LastOrDefault(s => s && s.name == name);

        public static int PropertyToID(string name)
        {
            if (!propertyNames.Contains(name)) propertyNames.Add(name);
            return propertyNames.IndexOf(name);
        }
    }

    public class Material : Object
    {
        public readonly Shader shader;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader) => this.shader = shader;
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.GetValueOrDefault(nameID);
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;

        // Acceleration about the body's own axes, over the frame's time, capped at maxAngularVelocity.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // mode is ignored here, unlike Unity, which scales the torque by mass and time
            // according to it.
            angularVelocity = angularVelocity + transform.rotation * torque * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity * (maxAngularVelocity / angularVelocity.magnitude);
        }
    }

    public struct TextGenerationSettings
    {
        public Vector2 generationExtents;
        public int fontSize;
    }

    public class TextGenerator
    {
        // Wraps at the settings' width, each character half the font size wide; a line is fontSize high.
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            int perLine = Math.Max(1, (int)(settings.generationExtents.x / (settings.fontSize / 2f)));
            return str.Split('\n').Sum(line => Math.Max(1, (line.Length + perLine - 1) / perLine)) * settings.fontSize;
        }
    }
}

namespace UnityEngine.AI
{
    // Walks a flat floor at the agent's own height, straight to the destination at its speed.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 target;

        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        public float remainingDistance => hasPath ? (target - transform.position).magnitude : 0;

        public Vector3 destination
        {
            get => target;
            set
            {
                target = new Vector3(value.x, transform.position.y, value.z);
                hasPath = true;
            }
        }

        internal void Step(float deltaTime)
        {
            if (!hasPath) return;
            var way = target - transform.position;
            if (way.magnitude <= speed * deltaTime)
            {
                transform.position = target;
                (hasPath, velocity) = (false, Vector3.zero);
            }
            else
            {
                velocity = way / way.magnitude * speed;
                transform.position = transform.position + velocity * deltaTime;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class BaseEventData { }

    // The host invokes the entries of the event it dispatches.
    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public RectTransform rectTransform => (RectTransform)transform;
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings { generationExtents = extents, fontSize = fontSize };
    }
}
