using System;
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.Mathv;
using UnityEngine;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    /// <summary>
    /// One request for the three kinds of attack; each fills only its own parameters.
    /// </summary>
    public static class TryAttack
    {
        public static bool SendRequest_Bullet(NetGame game, Item item, int slotId, Vector3 vSpawnPos, Vector3 vSpawnDir, int itemTargetId, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = CreateHandler(item, slotId);
            handler.Request.m_paramsBullet = new Op.AttackParams_Bullet()
            {
                m_spawnPos = new Vec3(vSpawnPos.x, vSpawnPos.y, vSpawnPos.z),
                m_spawnDir = new Vec3(vSpawnDir.x, vSpawnDir.y, vSpawnDir.z),
                m_itemTargetId = itemTargetId
            };
            return game.RequestOperation(Op.EType.TryAttack, handler, finishCallback);
        }

        public static bool SendRequest_Ray(NetGame game, Item item, int slotId, int itemTargetId, int chunkId, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = CreateHandler(item, slotId);
            handler.Request.m_paramsRay = new Op.AttackParams_Ray() { m_itemTargetId = itemTargetId, m_chunkId = (byte)chunkId };
            return game.RequestOperation(Op.EType.TryAttack, handler, finishCallback);
        }

        public static bool SendRequest_ClientBullet(NetGame game, Item item, int slotId, bool isSpawnBullet, List<int> targets, Action<IOperationHandler, EOpRet> finishCallback = null)
        {
            var handler = CreateHandler(item, slotId);
            handler.Request.m_paramsClietBullet = new Op.AttackParams_ClientBullet() { m_isSpawnBullet = isSpawnBullet, m_targets = targets };
            return game.RequestOperation(Op.EType.TryAttack, handler, finishCallback);
        }

        private static ClientOperationHandler<Op.TryAttack.Request, Op.TryAttack.Response> CreateHandler(Item item, int slotId)
        {
            var handler = new ClientOperationHandler<Op.TryAttack.Request, Op.TryAttack.Response>();
            handler.Request.m_itemId = item.Id;
            handler.Request.m_iSlotId = (UInt16)slotId;
            return handler;
        }
    }
}
