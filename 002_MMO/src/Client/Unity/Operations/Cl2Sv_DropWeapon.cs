using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public static class Cl2Sv_DropWeapon
    {
        public static bool SendRequest(NetGame game, int weaponId, int slot)
        {
            var handler = new ClientOperationHandler<Op.Cl2Sv_DropWeapon.Request, Op.Cl2Sv_DropWeapon.Response>();
            handler.Request.m_weaponId = weaponId;
            handler.Request.m_slot = slot;
            return game.RequestOperation(Op.EType.Cl2Sv_DropWeapon, handler, null);
        }
    }
}
