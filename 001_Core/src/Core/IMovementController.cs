/*
 * Declares the contract for a character movement controller that Init binds to an ItemView and a
 * CharacterController. Callers request moves, rotations and a look point, forward Unity's
 * per-frame update calls, and read back speed, grounding and network-problem flags.
 */
using LevelObjects;
using UnityEngine;

namespace Core
{
    public interface IMovementController
    {
        ItemView ItemView { get; }
        Vector3 CurrSpeed { get; }
        float OldRequestMove { get; }
        bool NetworkProblems { get; }
        bool FlyMode { get; set; }
        bool IsGrounded { get; }

        void Init(ItemView itemView, CharacterController controller);
        void RequestMove(float normSpeed);
        void RequestRotate(float normSpeed);
        void RequestLoock(Vector3 vPoint);
        void Update();
        void FixedUpdate();
        void LateUpdate();
        void SetParachuteMode(bool enable);
        void OnSpawn();
    }
}
