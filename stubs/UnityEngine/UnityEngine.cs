// Stand-in for the Unity engine, which is not rebuilt: what the launcher's scripts and example/ call.
// It runs Unity's player loop and renders the UI as console lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is ignored here, whereas Unity shows it above the field in the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public class GameObject
    {
        public string name;
        public bool activeSelf = true;
        public Transform transform;
        List<Component> components = new List<Component>();
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }
        public void SetActive(bool value)
        {
            activeSelf = value;
            // Unlike Unity, this stub also prints each change to the console.
            Console.WriteLine(name + (value ? " shown" : " hidden"));
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.behaviours.Add(behaviour);
            }
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Quaternion rotation = Quaternion.Euler(0, 0, 0);
    }

    public struct Quaternion
    {
        public System.Numerics.Quaternion value;
        public static Quaternion Euler(float x, float y, float z)
        {
            float radians = (float)Math.PI / 180;
            return new Quaternion { value = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians) };
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { value = a.value * b.value };
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(routine);
    }

    // Start on each behaviour in scene order, then frames of a fixed step: Update on each behaviour,
    // then each coroutine whose yield is over goes on. An exception ends only what threw it.
    public static class PlayerLoop
    {
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<KeyValuePair<IEnumerator, float>> coroutines = new List<KeyValuePair<IEnumerator, float>>();
        static float time;
        public static bool quit;

        public static void NewScene()
        {
            behaviours.Clear();
            coroutines.Clear();
            time = 0;
            quit = false;
        }
        public static void Start() => Call("Start");
        public static void RunFrames()
        {
            // Frames run only while a coroutine waits, and each frame adds a fixed 0.02 s, unlike
            // Unity, whose frames go on and take real time.
            while (!quit && coroutines.Count > 0)
            {
                time += 0.02f;
                Call("Update");
                foreach (var coroutine in coroutines.Where(c => c.Value <= time).ToList())
                {
                    coroutines.Remove(coroutine);
                    Resume(coroutine.Key);
                }
            }
        }
        static void Call(string method)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                // Only non-public Start and Update are found here, while Unity calls these methods
                // whatever their access.
                Run(() => behaviour.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.Invoke(behaviour, null));
            }
        }
        internal static void Resume(IEnumerator routine)
        {
            if (Run(() => routine.MoveNext()))
            {
                coroutines.Add(new KeyValuePair<IEnumerator, float>(routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }
        static bool Run(Func<object> step)
        {
            try
            {
                return step() as bool? ?? false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetBaseException().Message);
                return false;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Does nothing here, while Unity changes the player window's size and mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("Quit");
            PlayerLoop.quit = true;
        }
        /// <summary>
        /// Prints the URL instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
        // As Unity's: fills the public fields of an object made without running a constructor.
        public static T FromJson<T>(string json)
        {
            T obj = (T)FormatterServices.GetUninitializedObject(typeof(T));
            JsonConvert.PopulateObject(json, obj);
            return obj;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string shown;
        public string text
        {
            get => shown;
            set => Console.WriteLine(gameObject.name + ": " + (shown = value));
        }
    }

    public class Slider : Component
    {
        public float value, maxValue;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandlerFile
    {
        public string path;
        public DownloadHandlerFile(string path) { this.path = path; }
    }

    // The download runs at once; the yield on it is over at the next frame.
    public class UnityWebRequest
    {
        public enum Result { Success, ConnectionError, ProtocolError }
        public Result result;
        public DownloadHandlerFile downloadHandler;
        string url;
        public UnityWebRequest(string url, string method) { this.url = url; }
        /// <summary>
        /// Blocks until the file is written, unlike Unity, whose request runs in the background;
        /// the method passed to the constructor is ignored.
        /// </summary>
        public UnityWebRequest SendWebRequest()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(downloadHandler.path));
                new WebClient().DownloadFile(url, downloadHandler.path);
            }
            catch (WebException e)
            {
                result = e.Response == null ? Result.ConnectionError : Result.ProtocolError;
                Console.WriteLine("Download of " + url + " failed: " + e.Message);
            }
            return this;
        }
    }
}
