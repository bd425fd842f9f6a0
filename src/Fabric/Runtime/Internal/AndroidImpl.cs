/*
 * On Android, gets the kit list from a static JNI call on a Java initializer class.
 */
namespace Fabric.Runtime.Internal
{
    using UnityEngine;

    class AndroidImpl : Impl
    {
        private static readonly AndroidJavaClass FabricInitializer = new AndroidJavaClass("io.fabric.unity.android.FabricInitializer");

        public override string Initialize()
        {
            return FabricInitializer.CallStatic<string>("JNI_InitializeFabric");
        }
    }
}
