// Stand-in for the Unity engine: the object tree (Object, GameObject, components, transforms) and the
// messages Unity sends to scripts. Not Unity's code; written from what SenseCom's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary> Unity's "is this object still alive": not null and not destroyed. </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        /// <summary> Clones the whole tree of original under parent; references inside the tree point at the copies. </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            copy.transform.SetParent(parent);
            if (copy.activeInHierarchy)
            {
                Player.Activate(copy);
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.activeSelfValue = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component comp in original.components)
            {
                if (comp is Transform)
                {
                    continue;
                }
                Component clone = copy.Attach((Component)Activator.CreateInstance(comp.GetType(), true));
                if (comp is Behaviour)
                {
                    ((Behaviour)clone).enabledValue = ((Behaviour)comp).enabledValue;
                }
                map[comp] = clone;
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary> Copies the serialized fields (public or [SerializeField]) as Unity does. </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    // Fields of other reference types, such as a List<T> or a [Serializable]
                    // class, are not copied and keep the new component's defaults, whereas Unity
                    // copies them.
                    object value = f.GetValue(from);
                    if (value is Object)
                    {
                        f.SetValue(to, map.TryGetValue((Object)value, out Object mapped) ? mapped : value);
                    }
                    else if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object element && map.TryGetValue(element, out Object mappedElement))
                            {
                                copy.SetValue(mappedElement, i);
                            }
                        }
                        f.SetValue(to, copy);
                    }
                    else if (value == null || value is string || f.FieldType.IsValueType)
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        public override string ToString()
        {
            // Gives the short type name, as "Hand (GameObject)", where Unity gives the
            // namespace-qualified one, "Hand (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject here gets a RectTransform, whereas in Unity a new GameObject gets a
            // plain Transform and only UI objects carry a RectTransform.
            transform = (RectTransform)Attach(new RectTransform());
            Player.Register(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (wasActive != activeInHierarchy)
            {
                if (value)
                {
                    Player.Activate(this);
                }
                else
                {
                    Player.Deactivate(this);
                }
            }
        }

        internal Component Attach(Component comp)
        {
            comp.owner = this;
            components.Add(comp);
            return comp;
        }

        public T AddComponent<T>() where T : Component
        {
            T comp = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            if (activeInHierarchy && !Player.Loading)
            {
                Player.Wake(comp);
            }
            return comp;
        }

        public T GetComponent<T>()
        {
            foreach (Component comp in components)
            {
                if (comp is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Inactive children are searched too, whereas Unity's GetComponentInChildren without
        /// includeInactive returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.children.Count; i++)
            {
                found = transform.children[i].gameObject.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// These are plain stored values that SetParent leaves alone and that take nothing from the
        /// parent, whereas Unity's position and rotation are world values derived from the parent
        /// chain and its lossyScale is read-only.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 position;
        public Vector3 lossyScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary> Moves this transform under parent (null: the scene's root), as the last child. </summary>
        public void SetParent(Transform parent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// Only sizeDelta and pivot count here, unlike Unity, where stretched anchors add the
        /// parent's size: pivot (0.5, 0.5) and sizeDelta (100, 40) give x -50, y -20, width 100,
        /// height 40.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken;
        internal bool started;
        internal bool onEnableSent;

        /// <summary> Enabling or disabling an awake behaviour on an active object sends OnEnable / OnDisable. </summary>
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue)
                {
                    return;
                }
                enabledValue = value;
                if (!value && onEnableSent)
                {
                    onEnableSent = false;
                    Player.Send(this, "OnDisable");
                }
                else if (value && awoken)
                {
                    Player.Wake(this);
                }
            }
        }

        internal bool isActiveAndEnabled
        {
            get { return enabledValue && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Player.StartCoroutine(this, routine);
        }
    }

    /// <summary> A running coroutine: waits a frame on null or a number, game time on WaitForSeconds. </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
