// A plain stand-in for the Unity engine, which cannot run here: only what the game's scripts call, and what the
// example needs to drive them. No rendering, no sound, no scene graph: objects only keep their state.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    // Blank placeholders: no art or sound is loaded.
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public enum HorizontalWrapMode { Wrap, Overflow }

    public class GameObject : Object
    {
        List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
        }

        public bool activeSelf { get; private set; }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // Calls the method of that name, private ones too, on every component, as the engine does with Start and Update.
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A component without the method is skipped silently. In Unity, SendMessage logs
                // an error when no component receives the message.
                if (method != null)
                {
                    method.Invoke(component, null);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class MonoBehaviour : Component { }

    // No sound: it only keeps what plays.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class Resources
    {
        // Reads name.txt from the Resources folder beside the binaries; null when there is none.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            // Always a TextAsset, whatever type was asked for. Unity's Resources.Load returns only
            // an asset of the requested type.
            return new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public static class Input
    {
        // Set by the host for the one frame in which that button was released.
        public static string buttonUp;

        public static bool GetButtonUp(string buttonName)
        {
            return buttonUp == buttonName;
        }
    }

    public static class Application
    {
        // The level that the host must load next; -1 when none was asked for.
        public static int levelToLoad = -1;

        public static void LoadLevel(int index)
        {
            levelToLoad = index;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
        public HorizontalWrapMode horizontalOverflow;
    }

    // Nothing is drawn: sizes and fades are left to the renderer that is not here.
    public class Image : Component
    {
        public Sprite sprite;

        public void SetNativeSize() { }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Button : Component
    {
        public Image image;
    }
}
