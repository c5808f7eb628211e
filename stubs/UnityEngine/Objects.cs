// Stand-in for the Unity engine: objects, components and the transform hierarchy. There is no
// scene file, so looking an object up by path creates whatever part of the path is missing, and
// asking an object for a component adds the component when it has none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a null reference counts as missing here, while Unity also treats a destroyed object
        /// as missing.
        /// </summary>
        public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null);

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here, so any other Object, such as a component,
            // fails this cast; Unity's Instantiate also takes a component, clones its GameObject
            // and returns the copy of that component.
            GameObject copy = GameObject.Copy((GameObject)(Object)original, null);
            copy.name = original.name + "(Clone)";
            return (T)(Object)copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Transform root in Engine.roots.ToArray())
            {
                T found = root.gameObject.FindInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            Engine.roots.Add(transform);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy)
            {
                Engine.OnHierarchyActiveChanged(this, !before);
            }
        }

        internal IEnumerable<Component> Components => components;

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            Component found = components.FirstOrDefault(c => c.GetType().Name == type);
            if (found != null)
            {
                return found;
            }
            Type componentType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == type && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
            return componentType == null ? null : AddComponent(componentType);
        }

        Component GetComponent(Type type)
        {
            if (type.IsInstanceOfType(transform))
            {
                return transform;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return null;
            }
            Component found = components.FirstOrDefault(type.IsInstanceOfType);
            return found ?? (type.IsAbstract ? null : AddComponent(type));
        }

        public bool TryGetComponent<T>(out T component) where T : Component
        {
            // Looks only at the added components, so asking for Transform gives false here, while
            // Unity finds it. Unlike GetComponent in this stub, it adds nothing.
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Attach((Component)Activator.CreateInstance(type));
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Register(behaviour);
            }
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                // A GameObject with no such method gets no error here, while Unity's SendMessage
                // logs an error when no receiver is found.
                Engine.Call(behaviour, methodName, value);
            }
        }

        internal T FindInChildren<T>() where T : Object
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            T found = components.OfType<T>().FirstOrDefault();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.FindInChildren<T>();
            }
            return found;
        }

        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            // Inactive objects are found too, unlike Unity's GameObject.Find, which returns only
            // active ones.
            Transform root = FindAnywhere(Engine.roots, names[0]);
            if (root == null)
            {
                root = new GameObject(names[0]).transform;
            }
            return names.Length == 1 ? root.gameObject : root.Find(string.Join("/", names.Skip(1))).gameObject;
        }

        // Roots first, then their children, and so on down.
        static Transform FindAnywhere(IEnumerable<Transform> level, string name)
        {
            Transform[] transforms = level.ToArray();
            if (transforms.Length == 0)
            {
                return null;
            }
            return transforms.FirstOrDefault(t => t.name == name)
                ?? FindAnywhere(transforms.SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild)), name);
        }

        // A copy with its children and components; a copied Button keeps no listeners.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.active = original.active;
            copy.transform.CopyLocalValues(original.transform);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component component in original.components)
            {
                copy.Attach(component.CopyFor(copy));
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                Copy(original.transform.GetChild(i).gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) where T : Component => gameObject.TryGetComponent(out component);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        internal virtual Component CopyFor(GameObject owner)
        {
            // Fields are copied as they are, so references to objects inside the copied hierarchy
            // still point at the originals, whereas Unity's Instantiate redirects such references
            // to the clones.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour behaviour && gameObject.activeInHierarchy)
                {
                    Engine.Call(behaviour, value ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public sealed class Coroutine
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public bool useGUILayout { get; set; } = true;

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even when the GameObject is inactive, while Unity refuses to start a
            // coroutine on an inactive object and logs an error.
            if (routine.MoveNext())
            {
                Engine.coroutines.Add((this, routine));
            }
            return new Coroutine();
        }

        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);

        internal override Component CopyFor(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CopyFor(owner);
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * Vector3.right;

        Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(scale.x == 0f ? 0f : local.x / scale.x, scale.y == 0f ? 0f : local.y / scale.y, scale.z == 0f ? 0f : local.z / scale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parentTransform == null)
            {
                Engine.roots.Remove(this);
            }
            else
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent == null)
            {
                Engine.roots.Add(this);
            }
            else
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public void SetAsFirstSibling()
        {
            List<Transform> siblings = parentTransform == null ? Engine.roots : parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(0, this);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string childName in path.Split('/'))
            {
                Transform next = current.children.FirstOrDefault(c => c.name == childName);
                if (next == null)
                {
                    GameObject created = current is RectTransform ? new GameObject(childName, typeof(RectTransform)) : new GameObject(childName);
                    created.transform.SetParent(current, false);
                    next = created.transform;
                }
                current = next;
            }
            return current;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self)
            {
                localRotation = localRotation * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        public void Rotate(Vector3 eulers, Space relativeTo) => Rotate(eulers.x, eulers.y, eulers.z, relativeTo);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        internal virtual void CopyLocalValues(Transform original)
        {
            localPosition = original.localPosition;
            localRotation = original.localRotation;
            localScale = original.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// Built from sizeDelta and pivot alone, while Unity also stretches the rect by the
        /// parent's size when anchorMin and anchorMax differ.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyLocalValues(Transform original)
        {
            base.CopyLocalValues(original);
            RectTransform rectOriginal = (RectTransform)original;
            anchorMin = rectOriginal.anchorMin;
            anchorMax = rectOriginal.anchorMax;
            pivot = rectOriginal.pivot;
            anchoredPosition = rectOriginal.anchoredPosition;
            sizeDelta = rectOriginal.sizeDelta;
        }
    }
}
