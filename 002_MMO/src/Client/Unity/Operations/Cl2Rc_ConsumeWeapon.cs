using System;
using MMO.Common;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    /// <summary>
    /// Spends one weapon of the account; the reply's count goes into the reception's item list.
    /// </summary>
    public static class Cl2Rc_ConsumeWeapon
    {
        public static bool SendRequest(Rc rc, int weaponId, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = new ClientOperationHandler<Op.Cl2Rc_ConsumeWeapon.Request, Op.Cl2Rc_ConsumeWeapon.Response>();
            handler.Request.m_weaponId = weaponId;
            return rc.RequestOperation(Op.EType.Cl2Rc_ConsumeWeapon, handler, (h, ret) =>
            {
                var response = handler.Response;
                if (ret == EOpRet.SUCCESS && response.m_success)
                {
                    foreach (var item in rc.Items)
                    {
                        if (item.weapon_id.Value == response.m_weaponId)
                            item.count = new Sql2Cs.Variant<int>(response.m_count, false);
                    }
                }

                if (finishCallback != null)
                    finishCallback(h, ret);
            });
        }
    }
}
