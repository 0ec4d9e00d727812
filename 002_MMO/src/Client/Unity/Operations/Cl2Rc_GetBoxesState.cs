using System;
using MMO.Common;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    /// <summary>
    /// The reply's box slots go into the reception's Boxes before the caller's callback.
    /// </summary>
    public static class Cl2Rc_GetBoxesState
    {
        public static bool SendRequest(Rc rc, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = new ClientOperationHandler<Op.Cl2Rc_GetBoxesState.Request, Op.Cl2Rc_GetBoxesState.Response>();
            return rc.RequestOperation(Op.EType.Cl2Rc_GetBoxesState, handler, (h, ret) =>
            {
                if (ret == EOpRet.SUCCESS)
                    rc.Boxes.SetRcState(handler.Response.m_state);

                if (finishCallback != null)
                    finishCallback(h, ret);
            });
        }
    }
}
