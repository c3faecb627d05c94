// Stand-in for the Unity engine's components and modules that the game touches (not the engine
// itself): agents that walk straight to their goal, an animator that sends its animation events,
// UI images, renderers, audio sources that remember what they play, pointer events and scenes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    // No navmesh: the agent walks its object straight to the destination at its speed.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        public bool isStopped;
        bool hasPath;

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;
        // A path is found as soon as it is asked for.
        public bool pathPending => false;

        public bool SetDestination(Vector3 p_target)
        {
            destination = p_target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath || isStopped) return;
            Vector3 way = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }
}

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Tied by the host: while the bool parameter is true, the method is sent to the components on
        // this object once every clip length, as an animation event at the clip's end.
        public List<(string parameter, string method, float clipLength)> events = new List<(string, string, float)>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> clocks = new Dictionary<string, float>();

        public void SetBool(string p_name, bool p_value) => bools[p_name] = p_value;

        void Update()
        {
            foreach (var e in events)
            {
                float clock = bools.GetValueOrDefault(e.parameter) ? clocks.GetValueOrDefault(e.method) + Time.deltaTime : 0;
                if (clock >= e.clipLength)
                {
                    clock -= e.clipLength;
                    foreach (Behaviour b in gameObject.components.OfType<Behaviour>().ToList()) Engine.Call(b, e.method);
                }
                clocks[e.method] = clock;
            }
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public AudioClip lastOneShot;
        public int timesPlayed;

        public void Play()
        {
            isPlaying = true;
            timesPlayed++;
        }

        public void PlayOneShot(AudioClip p_clip)
        {
            lastOneShot = p_clip;
            timesPlayed++;
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int p_index, Vector3 p_position) => positions[p_index] = p_position;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The scene is swapped at the end of the frame.
        public static void LoadScene(string p_name) => Engine.pendingScene = p_name;
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
