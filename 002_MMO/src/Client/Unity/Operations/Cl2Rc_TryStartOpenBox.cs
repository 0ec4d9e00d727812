using MMO.Common;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    /// <summary>
    /// An accepted start brings the new box slots.
    /// </summary>
    public static class Cl2Rc_TryStartOpenBox
    {
        public static bool SendRequest(Rc rc, int slotId)
        {
            var handler = new ClientOperationHandler<Op.Cl2Rc_TryStartOpenBox.Request, Op.Cl2Rc_TryStartOpenBox.Response>();
            handler.Request.m_slotId = slotId;
            return rc.RequestOperation(Op.EType.Cl2Rc_TryStartOpenBox, handler, (h, ret) =>
            {
                if (ret == EOpRet.SUCCESS && handler.Response.m_bSuccess)
                    rc.Boxes.SetRcState(handler.Response.m_state);
            });
        }
    }
}
