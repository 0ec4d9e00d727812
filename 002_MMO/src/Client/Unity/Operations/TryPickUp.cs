using System;
using MMO.Common;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public static class TryPickUp
    {
        public static bool SendRequest(NetGame game, Item item, Item pickUpItem, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = new ClientOperationHandler<Op.TryPickUp.Request, Op.TryPickUp.Response>();
            handler.Request.m_itemId = item.Id;
            handler.Request.m_itemType = (byte)item.Type;
            handler.Request.m_pickUpItemId = pickUpItem.Id;
            handler.Request.m_pickUpItemType = (byte)pickUpItem.Type;
            return game.RequestOperation(Op.EType.TryPickUp, handler, finishCallback);
        }
    }
}
