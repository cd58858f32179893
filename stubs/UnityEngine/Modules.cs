// Stand-in for the Unity engine's scene manager, nav agent, UI text and slider, and UnityEvent.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>Loads happen at the end of a frame; async ones rise to 0.9 and wait there for activation.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(null, sceneBuildIndex, LoadSceneMode.Single, 0.9f);
        public static void LoadScene(string sceneName) => Engine.Load(sceneName, -1, LoadSceneMode.Single, 0.9f);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.Load(null, sceneBuildIndex, LoadSceneMode.Single, 0);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Load(sceneName, -1, mode, 0);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its transform straight to its destination at its speed, facing the way it goes.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;

        public float speed = 3.5f;
        public Vector3 destination { get => target ?? transform.position; set => target = value; }
        public float remainingDistance => target.HasValue ? Vector3.Distance(transform.position, target.Value) : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Walk()
        {
            if (!enabled || !target.HasValue) return;
            var way = target.Value - transform.position;
            float step = speed * Time.deltaTime;
            if (way.magnitude <= step)
            {
                transform.position = target.Value;
                return;
            }
            transform.position = transform.position + way.normalized * step;
            way.y = 0;
            if (way.magnitude > 0) transform.rotation = Quaternion.LookRotation(way);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems { }
namespace UnityEngine.Serialization { }
