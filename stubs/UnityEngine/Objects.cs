// Stand-in for the Unity engine: objects, components and behaviours, with only the members that the
// game's scripts and the host example call. No hierarchy: every GameObject stands on its own.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;

        internal virtual bool Gone => destroyed;

        /// <summary>False for null and for a destroyed object, as the scripts' <c>if (obj)</c> expects.</summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.Gone;

        /// <summary>Copies the GameObject with its components and their field values, active as the original.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.localEulerAngles = rotation.eulerAngles;
            copy.transform.localScale = original.transform.localScale;
            var map = new Dictionary<Object, Object> { [original] = copy, [original.transform] = copy.transform };
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.id = ++lastId;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awake = behaviour.started = false;
                }
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var clone in copy.components.Skip(1))
            {
                for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(Host.AnyInstance | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(clone) is Object target && map.TryGetValue(target, out var mapped))
                        {
                            field.SetValue(clone, mapped);
                        }
                    }
                }
            }
            copy.active = original.active;
            Host.Wake(copy);
            return copy;
        }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.doomed.Add(obj);

        /// <summary>The components of type T on active objects of the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.scene.Where(g => g.active).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene)
            {
                Host.scene.Add(this);
            }
        }

        public Transform transform { get; }
        public bool activeSelf => active;

        public void SetActive(bool value)
        {
            active = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Host.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            TryGetComponent(out T component);
            return component;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal override bool Gone => destroyed || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        /// <summary>Finds the coroutine by name, private included, and runs it at once up to its first yield.</summary>
        public void StartCoroutine(string methodName) => Host.StartCoroutine(this, methodName);
    }
}
