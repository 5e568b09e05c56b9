// Stand-in for the Unity engine: the player loop (frames, Start/Update/LateUpdate, coroutines, scene loading,
// quitting) and what a host needs to drive it: frames, keys, pointer clicks and hovers, scene builders.
// Not Unity's code; written from what SenseCom's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        private static readonly List<GameObject> live = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> nextPressed = new HashSet<KeyCode>();
        private static string[] buildScenes = new string[0];
        private static string pendingScene;

        internal static bool Loading;
        internal static bool QuitCancelled;
        internal static string ActiveScene = string.Empty;
        internal static int FrameCount;

        /// <summary> False once Application.Quit went through. </summary>
        public static bool Running { get; private set; } = true;

        /// <summary> Registers the code that builds a scene's objects when it is loaded under this name. </summary>
        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary> The build settings' scene list (paths such as Assets/Scenes/Name.unity): it gives the build indices. </summary>
        public static void SetBuildScenes(string[] scenePaths)
        {
            buildScenes = scenePaths;
        }

        internal static string SceneName(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < buildScenes.Length ? Path.GetFileNameWithoutExtension(buildScenes[buildIndex]) : string.Empty;
        }

        internal static void Register(GameObject obj)
        {
            live.Add(obj);
        }

        internal static void RequestScene(string sceneName)
        {
            pendingScene = sceneName;
        }

        public static IEnumerable<GameObject> Roots()
        {
            return live.FindAll(obj => obj.transform.parent == null);
        }

        /// <summary> Destroys the current scene and builds the requested one, if a load was requested. </summary>
        public static void LoadPendingScene()
        {
            if (pendingScene == null)
            {
                return;
            }
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject root in Roots())
            {
                if (root.activeInHierarchy)
                {
                    Deactivate(root);
                }
            }
            foreach (Behaviour b in Behaviours())
            {
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
            }
            live.ForEach(obj => obj.destroyed = true);
            live.Clear();
            coroutines.Clear();

            ActiveScene = sceneName;
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Loading = true;
            try
            {
                build();
            }
            finally
            {
                Loading = false;
            }
            foreach (GameObject root in Roots())
            {
                if (root.activeInHierarchy)
                {
                    Activate(root);
                }
            }
        }

        /// <summary> Runs one frame of the player loop with the given time step. </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            FrameCount++;
            pressed = nextPressed;
            nextPressed = new HashSet<KeyCode>();

            List<Behaviour> all = Behaviours();
            foreach (Behaviour b in all)
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (Behaviour b in all)
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (FrameCount >= c.resumeFrame && Time.time >= c.resumeTime - 0.0001f && !Step(c))
                {
                    coroutines.Remove(c);
                }
            }
            foreach (Behaviour b in all)
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, "LateUpdate");
                }
            }
            pressed.Clear();
            LoadPendingScene();
        }

        /// <summary> Presses a key: Input.GetKeyDown is true for it during the next frame. </summary>
        public static void PressKey(KeyCode key)
        {
            nextPressed.Add(key);
        }

        internal static bool KeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        /// <summary> The first active object whose name, or path from the scene root (A/B/C), matches. </summary>
        public static GameObject Find(string nameOrPath)
        {
            foreach (GameObject root in Roots())
            {
                GameObject found = Find(root, root.name, nameOrPath);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject Find(GameObject obj, string path, string nameOrPath)
        {
            if (!obj.activeInHierarchy)
            {
                return null;
            }
            if (path == nameOrPath || path.EndsWith("/" + nameOrPath))
            {
                return obj;
            }
            foreach (Transform child in obj.transform.children)
            {
                GameObject found = Find(child.gameObject, path + "/" + child.name, nameOrPath);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary> A pointer click: a left click presses the object's Button; both reach its IPointerClickHandlers. </summary>
        public static void Click(GameObject obj, PointerEventData.InputButton button)
        {
            if (!obj.activeInHierarchy)
            {
                return;
            }
            Button btn = obj.GetComponent<Button>();
            if (button == PointerEventData.InputButton.Left && btn != null && btn.interactable && btn.isActiveAndEnabled)
            {
                Guard(btn, "onClick", () => btn.onClick.Invoke());
            }
            PointerEventData data = new PointerEventData() { button = button };
            Dispatch<IPointerClickHandler>(obj, handler => handler.OnPointerClick(data));
        }

        /// <summary> The pointer enters (true) or leaves (false) the object. </summary>
        public static void Hover(GameObject obj, bool enter)
        {
            PointerEventData data = new PointerEventData();
            if (enter)
            {
                Dispatch<IPointerEnterHandler>(obj, handler => handler.OnPointerEnter(data));
            }
            else
            {
                Dispatch<IPointerExitHandler>(obj, handler => handler.OnPointerExit(data));
            }
        }

        private static void Dispatch<T>(GameObject obj, Action<T> send)
        {
            foreach (Component comp in obj.components.ToArray())
            {
                if (comp is T handler && (!(comp is Behaviour) || ((Behaviour)comp).isActiveAndEnabled))
                {
                    Guard(comp, typeof(T).Name, () => send(handler));
                }
            }
        }

        internal static void Quit()
        {
            QuitCancelled = false;
            foreach (Behaviour b in Behaviours())
            {
                if (b.awoken && b.gameObject.activeInHierarchy)
                {
                    Send(b, "OnApplicationQuit");
                }
            }
            Running = Running && QuitCancelled;
        }

        private static List<Behaviour> Behaviours()
        {
            List<Behaviour> all = new List<Behaviour>();
            foreach (GameObject obj in live.ToArray())
            {
                foreach (Component comp in obj.components.ToArray())
                {
                    if (comp is Behaviour b && !obj.destroyed)
                    {
                        all.Add(b);
                    }
                }
            }
            return all;
        }

        /// <summary> The object became active in the hierarchy: Awake (first time) and OnEnable down its tree. </summary>
        internal static void Activate(GameObject obj)
        {
            foreach (Component comp in obj.components.ToArray())
            {
                Wake(comp);
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Wake(Component comp)
        {
            if (comp is Behaviour b && b.gameObject.activeInHierarchy)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabledValue && !b.onEnableSent && b.gameObject.activeInHierarchy)
                {
                    b.onEnableSent = true;
                    Send(b, "OnEnable");
                }
            }
        }

        /// <summary> The object stopped being active in the hierarchy: OnDisable down its tree. </summary>
        internal static void Deactivate(GameObject obj)
        {
            foreach (Component comp in obj.components.ToArray())
            {
                if (comp is Behaviour b && b.onEnableSent)
                {
                    b.onEnableSent = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        /// <summary> Calls a message method (any access, inherited too) if the behaviour's class has one. </summary>
        internal static void Send(Behaviour b, string message)
        {
            Type type = b.GetType();
            string key = type.FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    // Only parameterless methods are found, and a returned IEnumerator is dropped,
                    // so a Start written as a coroutine never runs its body here, where Unity runs
                    // such a Start as a coroutine.
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method != null)
            {
                Guard(b, message, () => method.Invoke(b, null));
            }
        }

        /// <summary> An exception in a script is logged and the frame goes on. </summary>
        private static void Guard(Component comp, string what, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + " in " + comp.GetType().Name + "." + what + ": " + inner.Message);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine() { owner = owner, routine = routine };
            if (Step(c))
            {
                coroutines.Add(c);
            }
            return c;
        }

        /// <summary> Runs the coroutine to its next yield; false when it has ended. </summary>
        private static bool Step(Coroutine c)
        {
            bool goesOn = false;
            Guard(c.owner, "coroutine", () => goesOn = c.routine.MoveNext());
            if (goesOn)
            {
                c.resumeFrame = FrameCount + 1;
                // Only WaitForSeconds delays by time; any other yielded value, another coroutine
                // included, resumes on the next frame, where Unity waits for a yielded coroutine
                // to finish.
                c.resumeTime = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
            }
            return goesOn;
        }
    }
}
