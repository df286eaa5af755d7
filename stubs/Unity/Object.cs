// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour): fake null, components, activation.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null and converts to false,
    /// as in Unity; destruction itself happens at the end of the frame.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] private string _name = string.Empty;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>Queues obj for destruction at the end of the frame; null or destroyed objects are ignored.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineHost.QueueDestroy(obj);
            }
        }

        /// <summary>Clones a GameObject's whole hierarchy (or a component's GameObject, returning the matching component).</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original);
        }

        public static bool operator ==(Object x, Object y)
        {
            var xNull = IsNull(x);
            var yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && _destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }
    }

    /// <summary>
    /// A node of the scene. Created inside EngineHost.PrefabScope it is an asset (a prefab): not in the
    /// scene, and its components get no engine messages.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal readonly bool _isAsset;

        /// <summary>Extra component types are added in order; a RectTransform (or any UI component) makes it a UI object.</summary>
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            Attach(new Transform());
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>A GameObject without any component, for the cloner.</summary>
        internal GameObject(string name, bool bare)
        {
            this.name = name;
            _isAsset = EngineHost.InPrefabScope;
            if (!_isAsset)
            {
                EngineHost.SceneObjects.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        /// <summary>The first component assignable to T (a class or an interface), or null.</summary>
        public T GetComponent<T>()
        {
            foreach (var component in _components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Awake runs at once when the object is in the scene.</summary>
        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                {
                    UseRectTransform();
                }
                return transform;
            }
            if (typeof(IRectComponent).IsAssignableFrom(type))
            {
                UseRectTransform();
            }
            var component = Component.Create(type);
            Attach(component);
            if (component is MonoBehaviour behaviour && !_isAsset)
            {
                EngineHost.Awake(behaviour);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (!_isAsset && component is MonoBehaviour behaviour)
            {
                EngineHost.Behaviours.Add(behaviour);
            }
        }

        /// <summary>Replaces the plain Transform by a RectTransform at the same place in the hierarchy.</summary>
        private void UseRectTransform()
        {
            var old = transform;
            if (old is RectTransform)
            {
                return;
            }
            var rect = new RectTransform { _gameObject = this, _parent = old._parent, _children = old._children };
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = rect;
            }
            foreach (var child in rect._children)
            {
                child._parent = rect;
            }
            _components[0] = rect;
            old._destroyed = true;
            rect.localScale = old.localScale;
            rect.localPosition = old.localPosition;
        }
    }

    /// <summary>UI components: their GameObject gets a RectTransform.</summary>
    internal interface IRectComponent
    {
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Creates a component as the engine does: through its parameterless constructor when it has one
        /// (field initialisers run); otherwise without any constructor of its own (GetUninitializedObject),
        /// running only the nearest base class's parameterless constructor so the engine's own state is set.
        /// </summary>
        internal static Component Create(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var ctor = type.GetConstructor(flags, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                return (Component)ctor.Invoke(null);
            }
            var component = RuntimeHelpers.GetUninitializedObject(type);
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                var baseCtor = baseType.GetConstructor(flags, null, Type.EmptyTypes, null);
                if (baseCtor != null)
                {
                    baseCtor.Invoke(component, null);
                    break;
                }
            }
            return (Component)component;
        }
    }

    public class Behaviour : Component
    {
        private bool _disabled;

        public bool enabled
        {
            get { return !_disabled; }
            set { _disabled = !value; }
        }
    }
}
