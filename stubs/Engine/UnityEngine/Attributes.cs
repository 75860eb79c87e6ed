// Stand-in for UnityEngine attributes (SerializeField, AddComponentMenu, RequireComponent, ExecuteInEditMode, ContextMenu,
// PropertyAttribute, JavaClass) and UnityEngine.Internal's DefaultValue and ExcludeFromDocs.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    // AddComponent adds the required components first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type type) { types = new Type[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new Type[] { type, type2 }; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute { }

    // Marks a class as the stand-in for the Java class of that name (see AndroidJavaClass).
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }
}

namespace UnityEngine.Internal
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class DefaultValueAttribute : Attribute { public DefaultValueAttribute(string value) { } }
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExcludeFromDocsAttribute : Attribute { }
}
