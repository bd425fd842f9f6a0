/*
 * Starts kits by reflection: the platform implementation returns a comma-separated list of
 * "Class.Method" entries, and for each one the static method is looked up and invoked on a new
 * instance of its class. An entry whose type, method or instance isn't found is skipped without
 * error.
 */
namespace Fabric.Runtime
{
    using global::Fabric.Runtime.Internal;
    using System;
    using System.Reflection;

    public class Fabric
    {
        private static readonly Impl impl = Impl.Make();

        /// <summary>
        /// Initialize Fabric.
        /// </summary>
        public static void Initialize()
        {
            var kits = impl.Initialize();
            if (string.IsNullOrEmpty(kits)) return;
            var list = kits.Split(',');
            foreach (var kitMethod in list)
            {
                Initialize(kitMethod);
            }
        }

        internal static void Initialize(string kitMethod)
        {
            // The split happens at the last dot, so for "A.B.Init" the className is "A.B" and the
            // classMethod is "Init".
            var dot = kitMethod.LastIndexOf('.');
            var className = kitMethod.Substring(0, dot);
            var classMethod = kitMethod.Substring(dot + 1);

            // Get the initializer kit from the class
            var type = Type.GetType(className);
            if (type == null) return;

            var info = type.GetMethod(classMethod, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) return;

            // ScriptableObject types are built through CreateInstance rather than a constructor,
            // and all other types need a parameterless constructor for Activator.
            var instance = (typeof(UnityEngine.ScriptableObject).IsAssignableFrom(type)) ?
                UnityEngine.ScriptableObject.CreateInstance(type)
                : Activator.CreateInstance(type);
            if (instance == null) return;
            info.Invoke(instance, null);
        }
    }
}
