// Stand-in for Unity's scene objects, not Unity itself: only the members the chess scripts and the
// start call, doing what the scripts rely on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything that can be named, cloned and destroyed.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones the object with its children and components, points references to the original's
        /// own parts at their clones, puts the clone into the scene and returns the clone of what
        /// was passed.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject copy = source.Clone(clones);
            foreach (KeyValuePair<Object, Object> pair in clones)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, clones);
                }
            }
            copy.name = source.name + "(Clone)";
            Engine.Add(copy);
            return clones[original];
        }

        /// <summary>
        /// Copies the fields a component type declares above Component, pointing references to the
        /// original's own parts at their clones.
        /// </summary>
        private static void CopyFields(Object original, Object copy, Dictionary<Object, Object> clones)
        {
            for (System.Type type = original.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(original);
                    Object part;
                    if (value is Object && clones.TryGetValue((Object)value, out part))
                    {
                        value = part;
                    }
                    field.SetValue(copy, value);
                }
            }
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original);
            Transform transform = (clone as GameObject ?? ((Component)clone).gameObject).transform;
            transform.position = position;
            transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Removes the object from the scene at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroyed.Add((GameObject)obj);
        }

        public static Object[] FindObjectsOfType(System.Type type)
        {
            return Engine.Active().Where(type.IsInstanceOfType).ToArray<Object>();
        }
    }

    public class GameObject : Object
    {
        public string tag;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Active itself and under active parents.
        /// </summary>
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.Active().FirstOrDefault(obj => obj.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Active().Where(obj => obj.tag == tag).ToArray();
        }

        internal GameObject Clone(Dictionary<Object, Object> clones)
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.active = active;
            copy.transform.position = transform.position;
            copy.transform.eulerAngles = transform.eulerAngles;
            clones[this] = copy;
            clones[transform] = copy.transform;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component part = (Component)System.Activator.CreateInstance(component.GetType());
                part.gameObject = copy;
                copy.components.Add(part);
                clones[component] = part;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(clones).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken;
        internal bool started;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Base of the scripts: the frame loop calls their Awake, Start, Update, OnGUI and OnMouseDown
    /// by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Draws nothing; each renderer holds its own material colour.
    /// </summary>
    public class Renderer : Component
    {
        public Material material;
    }

    public struct Material
    {
        public Color color;
    }

    /// <summary>
    /// World pose of an object. Children need not follow their parent.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        private Vector3 angles;
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// Kept within 0..360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return angles; }
            set { angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Quaternion rotation
        {
            get { return new Quaternion(angles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(Vector3 eulers)
        {
            eulerAngles = angles + eulers;
        }

        /// <summary>
        /// Turns the position about the axis through point, and adds the angle to the turn about
        /// that axis.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis.normalized;
            Vector3 v = position - point;
            double radians = angle * System.Math.PI / 180;
            float cos = (float)System.Math.Cos(radians);
            float sin = (float)System.Math.Sin(radians);
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            position = point + v * cos + cross * sin + k * (dot * (1 - cos));
            eulerAngles = angles + k * angle;
        }

        /// <summary>
        /// Faces the point: yaw about y from +z, pitch down as positive x, no roll.
        /// </summary>
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            double flat = System.Math.Sqrt(d.x * d.x + d.z * d.z);
            eulerAngles = new Vector3((float)(-System.Math.Atan2(d.y, flat) * 180 / System.Math.PI), (float)(System.Math.Atan2(d.x, d.z) * 180 / System.Math.PI), 0);
        }

        private static float Wrap(float angle)
        {
            return (angle % 360 + 360) % 360;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : System.Attribute
    {
        public RequireComponent(params System.Type[] types)
        {
        }
    }

    public class HideInInspector : System.Attribute
    {
    }
}
