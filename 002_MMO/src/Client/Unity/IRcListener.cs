using ExitGames.Client.Photon;
using System;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Rc listener
    /// </summary>
    public interface IRcListener
    {
        /// <summary>
        /// On connect
        /// </summary>
        void OnConnect();

        /// <summary>
        /// On logining
        /// </summary>
        /// <param name="iAccountId"></param>
        /// <param name="strToken"></param>
        void OnLogining(int iAccountId, String strToken);

        /// <summary>
        /// On disconnect
        /// </summary>
        /// <param name="returnCode"></param>
        void OnDisconnect(StatusCode returnCode);
    }
}
