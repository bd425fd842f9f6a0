/*
 * Contract for objects that are told which pool they belong to, with the pool typed as object.
 */
using UnityEngine;

public interface IPooleable
{
    void SetPool( object pool  );
}
