/*
 * Writes a debug-level message to the Android system log, using the kit string as its tag.
 */
namespace Fabric.Internal.Runtime
{
    using Fabric.Runtime.Internal;
    using UnityEngine;

    public static class Utils
    {
        public static void Log (string kit, string message)
        {
            var clazz = new AndroidJavaClass ("android.util.Log");
            clazz.CallStatic<int> ("d", kit, message);
        }
    }
}
