/*
 * Byte-backed operation codes. IOperation.OpType and the manager's Register, UnRegister, request
 * and response calls all key on this type.
 */
namespace MMO.Common.Operations
{
    public enum EType : byte
    {
        /// <summary>
        /// Values follow declaration order from Login = 0. Inserting or removing an entry shifts
        /// every later code, so new codes belong at the end.
        /// </summary>
        Login,
        EnterToWorld,
        ExitWorld,
        Move,
        LookToPoint,
        TryAttack,
        CreateExplosion,
        GetProperties,
        TryPickUp,
        GameRequest,
        Sv2Rc_GameResult,
        TryBuyVehicle,
        Cl2Sv_CheatsDetected,
        Cl2Rc_TryChangeName,
        Sv2Rc_BalansingStateChange,
        Cl2Sv_BuyGolds,
        Cmd2Rc_ExecCommand,
        Sv2Rc_GameEnd,
        Cl2Rc_ChatState,
        Cl2Rc_ChatMessage,
        Cl2Rc_ChatBan,
        Cl2Rc_FindFriend,
        Cl2Rc_GetUserInfo,
        Cl2Rc_TryAddFriend,
        Cl2Rc_AddFriendSuccess,
        Cl2Rc_TryAddToGroup,
        Cl2Rc_AddToGroupSuccess,
        Cl2Rc_GroupAction,
        Cl2Rc_TryStartUpgrade,
        Cl2Rc_TryEndUpgrade,
        Cl2Sv_AiRequest,
        Cl2Rc_GetReward,
        Cl2Rc_GetTopInfo,
        Cl2Sv_EquipWeapon,
        Cl2Sv_ChangeWeaponState,
        Cl2Sv_TryChangeVehicle,
        Cl2Sv_TrySpawn,
        Cl2Rc_BuyVip,
        Cl2Sv_SendEmojiMessage,
        Cl2Rc_TrySaveLoadAcc,
        Cl2Rc_GetGameServersList,
        Cl2Rc_UpdateGameServersInfo,
        Cl2Rc_CreateCustomGame,
        Cl2Rc_GetOpenGameRooms,
        Cl2Rc_JoinToCustomGame,
        Cl2Rc_TryCreateClan,
        Cl2Rc_GetTopClans,
        Cl2Rc_GetClanInfo,
        Cl2Rc_KickFromClan,
        Cl2Rc_ServerQuestionResult,
        Cl2Rc_InviteToClan,
        Cl2Rc_TryBuyWeapon,
        Cl2Sv_Jump,
        Cl2Sv_ChangeActiveWeapon,
        Cl2Sv_SendGameRulesEvent,
        Cl2Rc_TryBuyCustomItem,
        Cl2Rc_DeleteFriend,
        Cl2Sv_DropWeapon,
        Cl2Rc_ConsumeWeapon,
        Cl2Sv_BuyBundle,
        Cl2Rc_GetBundles,
        Cl2Rc_TryChangeEquipSlot,
        Cl2Rc_GetBoxesState,
        Cl2Rc_TryStartOpenBox,
        Cl2Rc_TryEndOpenBox,
        Cl2Rc_TryReleaseBox,
        Cl2Rc_GetNextRewardInfo,
        Cl2Rc_DeveloperHack,
        Cl2Rc_GetSpecialOffers,
        /// <summary>
        /// Cl2Rc_TryExecAccountEvent is the last entry, with value 69; the byte type caps values at
        /// 255.
        /// </summary>
        Cl2Rc_TryExecAccountEvent,
    }
}
