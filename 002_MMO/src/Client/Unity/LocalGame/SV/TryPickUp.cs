/*
 * Local-server handler for the pick-up operation in which OnStart always throws, so every pick-up
 * request sent to the local server ends in an exception inside the handler instead of a response.
 */
using MMO.Common;
using MMO.Common.Operations;
using System;

namespace MMO.Client.Unity.LocalGame.SV
{
    public class TryPickUp : MMO.Common.Operations.TryPickUp
    {
        internal PeerLocalServer SvPeer
        {
            get;
            set;
        }

        public TryPickUp(PeerLocalServer peer)
        {
            SvPeer = peer;
        }

        public override IOperationHandler CreateHandler()
        {
            return new Handler(SvPeer);
        }

        public class Handler : SvBaseOperationHandler<Request, Response, PeerLocalServer>
        {
            internal Handler(PeerLocalServer peer) :
                base(peer)
            {
            }

            public override EOpRet OnStart()
            {
                throw new Exception("Unsupported!");
            }
        }
    }
}
