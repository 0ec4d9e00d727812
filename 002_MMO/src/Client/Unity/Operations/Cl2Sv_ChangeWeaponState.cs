using System;
using MMO.Common;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public static class Cl2Sv_ChangeWeaponState
    {
        public static bool SendRequest(NetGame game, byte slot, Op.EWeaponState state, float power, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = new ClientOperationHandler<Op.Cl2Sv_ChangeWeaponState.Request, Op.Cl2Sv_ChangeWeaponState.Response>();
            handler.Request.m_slot = slot;
            handler.Request.m_state = (byte)state;
            handler.Request.m_power = power;
            return game.RequestOperation(Op.EType.Cl2Sv_ChangeWeaponState, handler, finishCallback);
        }
    }
}
