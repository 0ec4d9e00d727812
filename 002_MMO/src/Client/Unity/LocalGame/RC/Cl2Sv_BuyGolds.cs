/*
 * Local-server handler for the gold purchase operation, working on a PeerLocalServer's balances. A
 * positive gold amount selects one of five fixed packages, each paid from money and credited as
 * gold when the balance suffices; any other positive amount fails. Otherwise the request token is
 * compared with hashes of the peer token joined to fixed amount strings, and a match credits
 * money, or for one code a gold and money bonus. Every path returns SUCCESS, with the outcome in
 * Response.m_bSuccess and balances echoed after changes.
 */
using MMO.Common;
using MMO.Common.Operations;
using System;

namespace MMO.Client.Unity.LocalGame.RC
{
    public class Cl2Sv_BuyGolds : MMO.Common.Operations.Cl2Sv_BuyGolds
    {
        internal PeerLocalServer SvPeer
        {
            get;
            set;        
        }

        /// <summary>
        /// Each handler made by CreateHandler works on this same peer's state.
        /// </summary>
        public Cl2Sv_BuyGolds(PeerLocalServer peer)
        {
            SvPeer = peer;
        }

        public override IOperationHandler CreateHandler()
        {
            return new Handler(SvPeer);
        }

        public class Handler : SvBaseOperationHandler<Request, Response, PeerLocalServer>
        {
            internal Handler(PeerLocalServer peer):
                base(peer)
            {
            }

            public override EOpRet OnStart()
            {
                try
                {
                    // Example: a request for 2500 with 300 money subtracts 250 and adds 750 gold,
                    // leaving 50 money; with 200 money no branch matches and the request fails.
                    if (Request.m_iGolds > 0)
                    {
                        // The balance is compared with the package price before the deduction is
                        // made.
                        if (Request.m_iGolds == 2500 && Peer.m_money >= 250)
                        {
                            Peer.AddMoney(-250);
                            Peer.AddGold(750);
                            // Balances are persisted after both changes, then the current values
                            // are echoed in the response.
                            Peer.WriteToDb();
                            Response.m_bSuccess = true;
                            Response.m_iGolds = Peer.m_gold;
                            Response.m_iMoney = Peer.m_money;
                            return EOpRet.SUCCESS;
                        }
                        if (Request.m_iGolds == 7500 && Peer.m_money >= 650)
                        {
                            Peer.AddMoney(-650);
                            Peer.AddGold(2000);
                            Peer.WriteToDb();
                            Response.m_bSuccess = true;
                            Response.m_iGolds = Peer.m_gold;
                            Response.m_iMoney = Peer.m_money;
                            return EOpRet.SUCCESS;
                        }
                        if (Request.m_iGolds == 25000 && Peer.m_money >= 2000)
                        {
                            Peer.AddMoney(-2000);
                            Peer.AddGold(7000);
                            Peer.WriteToDb();
                            Response.m_bSuccess = true;
                            Response.m_iGolds = Peer.m_gold;
                            Response.m_iMoney = Peer.m_money;
                            return EOpRet.SUCCESS;
                        }
                        if (Request.m_iGolds == 75000 && Peer.m_money >= 5400)
                        {
                            Peer.AddMoney(-5400);
                            Peer.AddGold(20000);
                            Peer.WriteToDb();
                            Response.m_bSuccess = true;
                            Response.m_iGolds = Peer.m_gold;
                            Response.m_iMoney = Peer.m_money;
                            return EOpRet.SUCCESS;
                        }
                        if (Request.m_iGolds == 250000 && Peer.m_money >= 16500)
                        {
                            Peer.AddMoney(-16500);
                            Peer.AddGold(70000);
                            Peer.WriteToDb();
                            Response.m_bSuccess = true;
                            Response.m_iGolds = Peer.m_gold;
                            Response.m_iMoney = Peer.m_money;
                            return EOpRet.SUCCESS;
                        }

                        // An unknown package or too little money reports failure while the
                        // operation itself still completes.
                        Response.m_bSuccess = false;
                        return EOpRet.SUCCESS;
                    }

                    int iCount = 0;

                    // Each candidate joins this peer's token with an amount string; the request
                    // token must equal one of these hashes.
                    string strHash1 = MMO.Common.Utils.String.Hash(Peer.Token + "500");
                    string strHash2 = MMO.Common.Utils.String.Hash(Peer.Token + "1200");
                    string strHash3 = MMO.Common.Utils.String.Hash(Peer.Token + "2500");
                    string strHash4 = MMO.Common.Utils.String.Hash(Peer.Token + "6500");
                    string strHash5 = MMO.Common.Utils.String.Hash(Peer.Token + "14000");
                    string strHash6 = MMO.Common.Utils.String.Hash(Peer.Token + "777");
                    string strHash7 = MMO.Common.Utils.String.Hash(Peer.Token + "888");

                    // A match sets iCount to the amount in its string; if several matched, the
                    // later assignment wins.
                    if (strHash1 == Request.m_strToken) iCount = 500;
                    if (strHash2 == Request.m_strToken) iCount = 1200;
                    if (strHash3 == Request.m_strToken) iCount = 2500;
                    if (strHash4 == Request.m_strToken) iCount = 6500;
                    if (strHash5 == Request.m_strToken) iCount = 14000;
                    if (strHash6 == Request.m_strToken) iCount = 777;
                    if (strHash7 == Request.m_strToken) iCount = 888; 

                    // This code has its own path: it adds 250 gold and 100 money instead of
                    // crediting 777 money.
                    if (strHash6 == Request.m_strToken)
                    {
                        Peer.AddGold(250);
                        Peer.AddMoney(100);
                        Peer.WriteToDb();

                        Response.m_bSuccess = true;
                        Response.m_iGolds = Peer.m_gold;
                        Response.m_iMoney = Peer.m_money;

                        return EOpRet.SUCCESS;
                    }

                    // No matching hash leaves iCount at 0 and reports failure.
                    if (iCount == 0)
                    {
                        Response.m_bSuccess = false;
                        return EOpRet.SUCCESS;
                    }

                    // serialize transactions between threads
                    lock (m_transactionLock)
                    {
                        // The matched amount is credited as money, e.g. a token equal to the
                        // "1200" hash adds 1200 money.
                        Peer.AddMoney(iCount);
                        Peer.WriteToDb();

                        Response.m_bSuccess = true;
                        Response.m_iGolds = Peer.m_gold;
                        Response.m_iMoney = Peer.m_money;
                    }

                    return EOpRet.SUCCESS;
                }
                catch (Exception)
                {
                    // Any exception is reported as a failed purchase with the current balances,
                    // not as a failed operation.
                    Response.m_bSuccess = false;
                    Response.m_iGolds = Peer.m_gold;
                    Response.m_iMoney = Peer.m_money;
                    return EOpRet.SUCCESS;
                }
            }

            /// <summary>
            /// Static, so one lock is shared by every handler instance.
            /// </summary>
            private static object m_transactionLock = new object();
        }
    }
}
