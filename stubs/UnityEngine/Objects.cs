// A stand-in for the Unity engine: the scene's objects, their components and transforms
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Object has no == overload in this stub, so a destroyed object is not equal to null, unlike
    /// Unity, where it compares equal to null.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original)
        {
            Transform from = ((GameObject)original).transform;
            return Instantiate(original, from.position, from.rotation);
        }

        // A copy of a GameObject, with copies of its components, in the scene
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied here; Unity also takes a component and returns that
            // component on a copy of its object.
            GameObject from = (GameObject)original;
            // The copy keeps the original's name and gets none of its children, unlike Unity,
            // which adds "(Clone)" to the name and copies the whole hierarchy.
            GameObject copy = new GameObject(from.name) { tag = from.tag, layer = from.layer };
            foreach (Component component in from.components.Where(c => !(c is Transform)))
            {
                copy.Add(component.Copy());
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(from.activeSelf);
            return copy;
        }

        // Gone at the end of the frame
        public static void Destroy(Object o)
        {
            Engine.destroyed.Add(o);
        }

        public static void DestroyImmediate(Object o)
        {
            if (o is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (o is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                foreach (GameObject part in gameObject.transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
                {
                    Engine.objects.Remove(part);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = Add(new Transform());
            if (inScene)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            Engine.Awake(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return Add(new T());
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // This object's components and its children's, but those of inactive objects
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(
                child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            // The local position and rotation are kept, so the world ones change, unlike Unity,
            // whose parent setter keeps the world position and rotation.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 right { get { return rotation * Vector3.right; } }

        // Turns about its own axes
        public void Rotate(float x, float y, float z)
        {
            localRotation = localRotation * Quaternion.Euler(x, y, z);
        }

        // Moves along its own axes
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public Transform FindChild(string name)
        {
            // Only a direct child with exactly this name is found; Unity also takes a path such as
            // "a/b".
            return children.FirstOrDefault(child => child.name == name);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs to its first yield now, then on from frame to frame
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.coroutines.Add(routine);
            }
        }
    }
}
