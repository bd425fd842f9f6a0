/*
 * An empty MonoBehaviour with no members or behavior of its own.
 */
namespace Fabric.Internal
{
    using Fabric.Runtime;
    using UnityEngine;

    public class FabricInit : MonoBehaviour
    {

    }
}
