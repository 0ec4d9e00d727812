using System;
using MMO.Common;
using MMO.Common.Mathv;
using UnityEngine;
using Op = MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    /// <summary>
    /// Each Move counts as lost until a reply comes; an accepted one marks the game's MoveSuccessTime.
    /// </summary>
    public static class Move
    {
        public static bool SendRequest(NetGame game, float movePower, float rotatePower, Vector3 pos, Action<IOperationHandler, EOpRet> finishCallback)
        {
            var handler = new ClientOperationHandler<Op.Move.Request, Op.Move.Response>();
            handler.Request.m_pos = new Vec3(pos.x, pos.y, pos.z);
            handler.Request.m_dt = movePower;

            game.LostMoveFrame++;
            return game.RequestOperation(Op.EType.Move, handler, (h, ret) =>
            {
                game.LostMoveFrame = 0;
                if (ret == EOpRet.SUCCESS)
                    game.MoveSuccessTime = Time.time;

                if (finishCallback != null)
                    finishCallback(h, ret);
            });
        }
    }
}
