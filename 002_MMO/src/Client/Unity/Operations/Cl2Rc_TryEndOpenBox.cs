using MMO.Common;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    /// <summary>
    /// Opens the box at once for money (or gold); an accepted reply brings the new box slots.
    /// </summary>
    public static class Cl2Rc_TryEndOpenBox
    {
        public static bool SendRequest(Rc rc, int slotId, bool useMoney)
        {
            var handler = new ClientOperationHandler<Op.Cl2Rc_TryEndOpenBox.Request, Op.Cl2Rc_TryEndOpenBox.Response>();
            handler.Request.m_slotId = slotId;
            handler.Request.m_useMoney = useMoney;
            return rc.RequestOperation(Op.EType.Cl2Rc_TryEndOpenBox, handler, (h, ret) =>
            {
                if (ret == EOpRet.SUCCESS && handler.Response.m_bSuccess)
                    rc.Boxes.SetRcState(handler.Response.m_state);
            });
        }
    }
}
