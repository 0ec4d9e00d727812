using ExitGames.Client.Photon;
using System.Linq;

namespace MMO.Client.Unity.GameStates
{
    /// <summary>
    /// The states a client session can be in; each IGameState reports exactly one through State.
    /// </summary>
    public enum GameState
    {
        Connected,
        Disconnected,
        WaitForConnect,
        WorldEntered
    }

    /// <summary>
    /// The OnEventReceive, OnOperationResponse and OnStatusChanged handlers return false when this
    /// state does not handle the callback.
    /// </summary>
    public interface IGameState
    {
        /// <summary>
        /// Game state
        /// </summary>
        GameState State{ get;}

        /// <summary>
        /// Activate game state
        /// </summary>
        void OnActivate();

        /// <summary>
        /// Deactivate game state
        /// </summary>
        void OnDeactivate();

        /// <summary>
        /// On events from server
        /// </summary>
        /// <param name="eventData"></param>
        /// <returns>if handled return true</returns>
        bool OnEventReceive(EventData eventData);

        /// <summary>
        /// On server reply operation
        /// </summary>
        /// <param name="operationResponse"></param>
        /// <returns>if handled return true</returns>
        bool OnOperationResponse(OperationResponse operationResponse);

        /// <summary>
        /// Status changed of photon handler
        /// </summary>
        /// <param name="statusCode"></param>
        /// <returns>if handled return true</returns>
        bool OnStatusChanged(StatusCode statusCode);

        /// <summary>
        /// Update tick
        /// </summary>
        void OnUpdate();
    }
}
