using System;
using MMO.Common;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public static class Cl2Sv_Jump
    {
        public static bool SendRequest(NetGame game, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = new ClientOperationHandler<Op.Cl2Sv_Jump.Request, Op.Cl2Sv_Jump.Response>();
            return game.RequestOperation(Op.EType.Cl2Sv_Jump, handler, finishCallback);
        }
    }
}
