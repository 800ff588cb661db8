// Stand-in for Unity's UI, events and scene modules (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement), with the members the project and the start use.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public bool interactable = true;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;

        /// <summary>Nothing is drawn here, so there is no size to fit.</summary>
        public void SetNativeSize() { }
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
        public TextAnchor childAlignment;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>A load takes effect at the end of the frame, through the start's scene builders.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
    }
}
