// Stand-in for the rest of the Unity engine that src/ calls (Debug, the attributes, Camera, Canvas,
// UnityEngine.UI.Image, UnityEngine.Events.UnityEvent, UnityEngine.SceneManagement.SceneManager) and
// for TextMesh Pro's TMPro.TextMeshProUGUI: not Unity, only the members that src/, host/ and the
// tests call. Nothing is drawn; the UI components only hold what the scripts set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }

        public string menuName { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first live camera whose GameObject is tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live.Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .SelectMany(go => go._components.OfType<Camera>()).FirstOrDefault(camera => camera.enabled);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Destroys every live object and builds the scene registered under that index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Listeners added at run time are not serialized, so a copy starts with none.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToList())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
