/*
 * Base platform implementation. Make always returns the Android subclass, and the base Initialize
 * only logs that it is unimplemented and returns an empty list, which means no kits.
 */
namespace Fabric.Runtime.Internal
{
    using System;
    using global::Fabric.Internal.Runtime;
    using UnityEngine;

    class Impl
    {
        protected const string Name = "Fabric";

        public static Impl Make()
        {
            return new AndroidImpl();
        }

        public virtual string Initialize()
        {
            Utils.Log(Name, "Method Initialize () is unimplemented on this platform");
            return String.Empty;
        }
    }
}
