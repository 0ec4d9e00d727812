/*
 * Scene object whose client part is only data plus an editor gizmo: a synced activation rule, a
 * box size and a list of object ids, all exported by ToSerialize. The bound is drawn as a
 * translucent green cube centred on the object.
 */
using System.Collections.Generic;

using UnityEngine;

using MMO.Common.Mathv;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class ActivationTrigger : SceneObjectWrapper
    {
        [SynchProperty]
        public EActivationRule activationRule;

        [SynchProperty]
        public Vec3 bound;

        [SynchProperty]
        public List<int> objects;

        public void OnDrawGizmos()
        {
            Gizmos.color = new Color(0.4f, 1.0f, 0.3f, 0.7f);
            Gizmos.DrawCube(this.transform.position, new Vector3(bound.x, bound.y, bound.z));
        }
    }
}
