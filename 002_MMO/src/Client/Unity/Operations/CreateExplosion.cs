using System;
using MMO.Common;
using MMO.Common.Mathv;
using UnityEngine;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public static class CreateExplosion
    {
        public static bool SendRequest(NetGame game, Item item, Vector3 vPos, int bulletId, int targetItemId, int weaponId, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = new ClientOperationHandler<Op.CreateExplosion.Request, Op.CreateExplosion.Response>();
            handler.Request.m_itemId = item.Id;
            handler.Request.m_pos = new Vec3(vPos.x, vPos.y, vPos.z);
            handler.Request.m_bulletId = bulletId;
            handler.Request.m_targetItemId = targetItemId;
            handler.Request.m_weaponId = weaponId;
            return game.RequestOperation(Op.EType.CreateExplosion, handler, finishCallback);
        }
    }
}
