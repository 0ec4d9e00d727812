using System;
using UnityEngine;

namespace MMO.Client.Unity.World
{
    /// <summary>
    /// Object factory for pool
    /// </summary>
    public interface IPoolObjectsFactory
    {
        /// <summary>
        /// Spawn effect
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="vPos"></param>
        /// <param name="qRol"></param>
        /// <param name="fNotUseTime"></param>
        /// <returns></returns>
        Utils.ObjectInPool SpawnEffect(Transform prefab, Vector3 vPos, Quaternion qRol, float fNotUseTime);
    }
}
