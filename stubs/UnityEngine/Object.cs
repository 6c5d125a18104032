// Stand-in for Unity's scene objects (Object, GameObject, Component, MonoBehaviour, Transform), written from what src/ calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Engine.Clone(original, position, rotation, parent);
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // Only a GameObject can be destroyed in this stub, because a Component passed here
            // fails the cast, while Unity's Destroy on a component removes just that component.
            Engine.Destroy((GameObject)obj, t);
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            return Engine.ActiveObjects().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
            inScene = true;
        }

        public bool activeSelf => active;

        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also runs OnEnable or OnDisable on the object's
            // behaviours when it is switched.
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Engine.Attach(component, this);
            return component;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            // Only exact whole names match here, while Unity's GameObject.Find also accepts a
            // slash-separated path.
            return Engine.ActiveObjects().FirstOrDefault(o => o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        // Setting the parent keeps the world position and rotation; under a prefab the object leaves the scene.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                if (value != null && !value.gameObject.inScene)
                {
                    Engine.Remove(gameObject);
                }
            }
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition != position)
            {
                rotation = Quaternion.LookRotation(worldPosition - position);
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Transform Find(string name)
        {
            // Only direct children with exactly this name are searched, while Unity's
            // Transform.Find also takes a slash-separated path to deeper descendants.
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class SerializeField : System.Attribute
    {
    }

    public class Header : System.Attribute
    {
        public Header(string header)
        {
        }
    }
}
