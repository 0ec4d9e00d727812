using System;
using MMO.Common;
using UnityEngine;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public static class LookToPoint
    {
        public static bool SendRequest(NetGame game, Item item, Vector3 vTargetPos, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = new ClientOperationHandler<Op.LookToPoint.Request, Op.LookToPoint.Response>();
            handler.Request.m_itemId = item.Id;
            handler.Request.m_itemType = (byte)item.Type;
            handler.Request.m_fTargetPosX = vTargetPos.x;
            handler.Request.m_fTargetPosY = vTargetPos.y;
            handler.Request.m_fTargetPosZ = vTargetPos.z;
            return game.RequestOperation(Op.EType.LookToPoint, handler, finishCallback);
        }
    }
}
