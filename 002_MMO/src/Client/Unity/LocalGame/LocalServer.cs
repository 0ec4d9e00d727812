/*
 * Runs operation handlers in process. The constructor picks one handler set by flag, and InvokeOp
 * routes each request to it by opcode.
 */
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity.LocalGame
{
    public struct LocalOperationData
    {
        public byte m_customOpCode;
        public Dictionary<byte, object> m_customOpParameters;
    }

    public class LocalServer
    {
        OperationsManager m_opManager = new OperationsManager();

        public LocalServer(PeerLocalServer peer, bool bToRc)
        {
            // bToRc selects the RC handlers, and otherwise the SV handlers are registered. An
            // opcode belonging to the other set finds no handler and gets the invalid-operation
            // reply.
            if (bToRc)
            {
                m_opManager.Register(new RC.Login(peer));
                m_opManager.Register(new RC.Cl2Sv_BuyGolds(peer));
            }
            else
            {
                m_opManager.Register(new SV.EnterToWorld(peer));
                m_opManager.Register(new SV.TryPickUp(peer));
            }
        }

        public Dictionary<byte, object> InvokeOp(LocalOperationData od, out ReturnCode returnCode)
        {
            // The raw byte opcode is cast to EType with no range check, so an unmapped value
            // simply finds no handler.
            var result = m_opManager.OnOperationRequested((EType)od.m_customOpCode, od.m_customOpParameters, out returnCode);
            return result;
        }
    }
}
