/*
 * Declares a pool of Unity objects, handed out by Allocate and returned through Release.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utility.ObjectPool
{
    public interface IObjectPool<T> where T : Object
    {
        List<T> AllPooledObjects { get; }

        T Allocate();
        void Release(T poolObject);
    }
}
