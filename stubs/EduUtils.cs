// Stand-in for the maker's EduUtils library: mouse events, camera, grayscale marker, main interface
// with the buy box (billing stand-in: nothing is ever bought), canvas elements, message box,
// navigation and sound (audio stand-in: a played clip is printed). Written from the project's calls.
using EduUtils.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EduUtils.Events
{
    public enum MouseEventType { CLICK, ENTER, EXIT, OVER }

    /// <summary>Receives the pointer events for the Collider2D on its object.</summary>
    public class MouseEventSystem : MonoBehaviour
    {
        public event UnityAction<GameObject, MouseEventType> MouseEvent;
        public bool canProces = true;
        internal bool hovered;

        internal void Raise(MouseEventType type) => MouseEvent?.Invoke(gameObject, type);
    }

    /// <summary>
    /// Each frame maps the pointer through EDUCam's camera and sends ENTER and EXIT (when mouse move
    /// events are captured) and CLICK on a release to the systems whose collider holds it.
    /// </summary>
    public class MouseEventProccessor : MonoBehaviour
    {
        static MouseEventProccessor _instance;

        public bool captureEvents = true;
        public bool captureMouseMouveEvents;

        public static MouseEventProccessor Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameObject("Mouse Event Proccessor").AddComponent<MouseEventProccessor>();
                return _instance;
            }
        }

        void Update()
        {
            Camera camera = EDUCam.Instance == null ? null : EDUCam.Instance.attachedCamera;
            if (!captureEvents || camera == null)
                return;
            Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition);
            foreach (MouseEventSystem system in FindObjectsOfType<MouseEventSystem>(false))
            {
                if (!system.enabled || !system.canProces)
                    continue;
                Collider2D area = system.GetComponent<Collider2D>();
                bool inside = area != null && area.OverlapPoint(point);
                if (captureMouseMouveEvents && inside != system.hovered)
                {
                    system.hovered = inside;
                    system.Raise(inside ? MouseEventType.ENTER : MouseEventType.EXIT);
                }
                if (inside && Input.GetMouseButtonUp(0))
                    system.Raise(MouseEventType.CLICK);
            }
        }
    }

    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component =>
            gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }
}

namespace EduUtils.Common
{
    public class EDUCam : MonoBehaviour
    {
        public static EDUCam Instance { get; private set; }

        public Camera attachedCamera;

        void Awake() => Instance = this;
    }
}

namespace EduUtils.Visual
{
    /// <summary>Marks its object as drawn in grey.</summary>
    public class EDUGrayscale : MonoBehaviour
    {
    }
}

namespace EduUtils.Interface
{
    public class MainInterface : MonoBehaviour
    {
        /// <summary>Whether the game was bought; nothing here sets it.</summary>
        public static bool ownsGame;

        public void showBuyBox(GameObject sender, Events.MouseEventType type) =>
            Debug.Log("Buy box: Cumpără aplicația pentru a deschide toate seturile.");
    }
}

namespace EduUtils.Interface.Technical
{
    /// <summary>A panel that Activate shows and its close button hides, raising ElementClosed.</summary>
    public class InterfaceCanvasElement : MonoBehaviour
    {
        public event UnityAction<InterfaceCanvasElement> ElementClosed;
        public GameObject root;
        public Button closeButton;

        void Awake() => closeButton.onClick.AddListener(Close);

        public void Activate() => root.SetActive(true);

        void Close()
        {
            root.SetActive(false);
            ElementClosed?.Invoke(this);
        }
    }
}

namespace EduUtils.Interface.UI
{
    public class MessageBox : MonoBehaviour
    {
        public enum MessageBoxType { OK }

        public enum MessageBoxButton { OK }

        public event UnityAction<MessageBoxButton> MessageBoxButtonPressed;
        public GameObject panel;
        public TMP_Text messageText;
        public Button okButton;

        void Awake() => okButton.onClick.AddListener(() =>
        {
            panel.SetActive(false);
            MessageBoxButtonPressed?.Invoke(MessageBoxButton.OK);
        });

        public void Activate(MessageBoxType type, string text, int fontSize)
        {
            messageText.text = text;
            panel.SetActive(true);
        }
    }
}

namespace EduUtils.Interface.Navigation
{
    public class Navigator
    {
        static Navigator instance;

        public static Navigator getInstance() => instance ??= new Navigator();

        /// <summary>True from a LoadLevel until the scene has loaded.</summary>
        public bool isLoading => EngineHost.pendingScene != null;

        public void LoadLevel(string name)
        {
            if (!isLoading)
                SceneManager.LoadScene(name);
        }
    }
}

namespace EduUtils.Sound
{
    public class SoundManager
    {
        static SoundManager instance;

        public static void reset() => instance = null;

        public static SoundManager getInstance() => instance ??= new SoundManager();

        public SoundClip addSound(AudioClip clip, string group) => new SoundClip(clip);
    }

    public class SoundClip
    {
        readonly AudioClip clip;

        internal SoundClip(AudioClip clip) => this.clip = clip;

        public void Play() => Debug.Log("Sound: " + clip.name);
    }
}
