// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// The scene objects: Object, Component, GameObject, Transform, MonoBehaviour, Camera.
// Nothing is rendered; these only keep the state that the game sets and reads.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null with == and !=
    /// (the game casts to Object to test for that).
    /// </summary>
    public class Object
    {
        public string name = string.Empty;
        internal bool destroyed;

        /// <summary>Marks the object destroyed; a GameObject takes its components with it.</summary>
        public static void Destroy(Object obj)
        {
            if ((object)obj == null)
                return;
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed()
        {
            this.destroyed = true;
        }

        /// <summary>A copy of the object; a GameObject is copied with copies of its components.</summary>
        public static Object Instantiate(Object original)
        {
            if ((object)original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return original.CloneObject();
        }

        internal virtual Object CloneObject()
        {
            Object copy = (Object)this.MemberwiseClone();
            copy.name = this.name + "(Clone)";
            return copy;
        }

        private static bool IsNullOrDestroyed(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNullOrDestroyed(a);
            bool bNull = IsNullOrDestroyed(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return this.name + " (" + GetType().Name + ")";
        }
    }

    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return this.owner; }
        }

        public Transform transform
        {
            get { return this.owner.transform; }
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    /// <summary>
    /// A named object in the scene holding components. The host builds the scene with
    /// `new GameObject(name)` and AddComponent; the game finds objects by name and copies them.
    /// Its first component is its Transform.
    /// </summary>
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> scene = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            this.AddComponent<Transform>();
            scene.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)this.components[0]; }
        }

        /// <summary>Host API: attaches a new component of type T and returns it.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.owner = this;
            this.components.Add(component);
            return component;
        }

        /// <summary>The first component whose class name is Type, or null.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component component in this.components)
            {
                if (!component.destroyed && component.GetType().Name == type)
                    return component;
            }
            return null;
        }

        /// <summary>The first live object in the scene with this name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in scene)
            {
                if (!go.destroyed && go.name == name)
                    return go;
            }
            return null;
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            foreach (Component component in this.components)
                component.OnDestroyed();
            scene.Remove(this);
        }

        internal override Object CloneObject()
        {
            GameObject copy = new GameObject(this.name + "(Clone)");
            copy.components.Clear();
            foreach (Component component in this.components)
            {
                Component c = (Component)component.CloneObject();
                c.name = component.name;
                c.owner = copy;
                copy.components.Add(c);
            }
            return copy;
        }
    }

    /// <summary>
    /// Base of the game's behaviours. Awake, Start, Update and OnGUI are plain methods that the
    /// game's class declares and the host calls. Coroutines given to StartCoroutine run up to their
    /// first yield at once; EngineHost.RunFrame then steps every live behaviour's coroutines once a
    /// frame. A coroutine that yields a WWW waits until it is done, one that yields another
    /// IEnumerator runs that one to its end first, and any other value waits one frame.
    /// An exception ends that coroutine and is written to standard error.
    /// </summary>
    public class MonoBehaviour : Component
    {
        private static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        private readonly List<Stack<IEnumerator>> coroutines = new List<Stack<IEnumerator>>();

        public MonoBehaviour()
        {
            live.Add(this);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new ArgumentNullException("routine");
            Stack<IEnumerator> stack = new Stack<IEnumerator>();
            stack.Push(routine);
            if (Advance(stack))
                this.coroutines.Add(stack);
        }

        /// <summary>Steps each of this behaviour's coroutines once (see the class summary).</summary>
        private void StepCoroutines()
        {
            if (this.destroyed)
            {
                this.coroutines.Clear();
                return;
            }
            foreach (Stack<IEnumerator> stack in this.coroutines.ToArray())
            {
                object waitingOn = stack.Peek().Current;
                WWW www = waitingOn as WWW;
                if (www != null && !www.isDone)
                    continue;
                if (!Advance(stack))
                    this.coroutines.Remove(stack);
            }
        }

        internal static void StepAllCoroutines()
        {
            foreach (MonoBehaviour behaviour in live.ToArray())
            {
                if (behaviour.destroyed)
                    live.Remove(behaviour);
                behaviour.StepCoroutines();
            }
        }

        /// <summary>Runs the coroutine to its next yield; false once it has ended.</summary>
        private static bool Advance(Stack<IEnumerator> stack)
        {
            try
            {
                while (stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    IEnumerator nested = top.Current as IEnumerator;
                    if (nested != null)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Coroutine ended by an exception: " + e);
            }
            return false;
        }
    }

    /// <summary>The camera: keeps what the game sets; its size in pixels is the screen's.</summary>
    public class Camera : Component
    {
        public Color backgroundColor;
        public float orthographicSize;

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }
    }
}
