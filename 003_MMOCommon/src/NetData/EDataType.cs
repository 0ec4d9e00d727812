/*
 * Byte-backed codes for network event data, starting at NewObjectInVisibleArea = 0;
 * IEventDataDb.Instance returns an IEventHandler for each code.
 */
namespace MMO.Common.NetData
{
    public enum EDataType : byte
    {
        NewObjectInVisibleArea,
        ItemDestroyed,
        ItemSubscribed,
        ItemUnsubscribed,
        WorldExited,
        ItemMoved,
        ItemLookToPoint,
        ItemChangeState,
        ItemTeleport,
        ItemProperties,
        ItemPropertiesChanged,
        SceneObjectReplication,
        SceneObjectEvent,
        CreateInteractor,
        DestroyInteractor,
        Rc2Sv_AddPlayer,
        Rc2Cl_JoinGame,
        GameEnd,
        Cl2Rc_StartRevardedAds,
        Cl2Rc_FinishRevardedAds,
        Rc2Sv_CreateWorld,
        Rc2Cl_StartSale,
        Rc2Cmd_Message,
        Rc2Cl_ChatMessage,
        Rc2Cl_AddFriendRequest,
        Rc2Cl_ChangeFriendState,
        Rc2Cl_ChangeGroupState,
        Rc2Cl_GroupRequest,
        Rc2Cl_ChangeItemUpgrade,
        Sv2Cl_ShowEmoji,
        Rc2Cl_UpdateStaticDb,
        Rc2Cl_QuestionTask,
        Rc2Cl_UpdateClanInfo,
        ItemSynchPos,
        ItemJump,
        PlayerGameResult,
        ItemChangeWeaponInSlot,
        ItemWeaponChangeState,
        Sv2Cl_DamageInfo,
        Sv2Cl_WeaponChangeBulletsCount,

        /// <summary>
        /// COUNT follows the last real entry, so its value (40) equals the number of codes. New
        /// codes must go above it to keep that true, and inserting one in the middle changes every
        /// later code's numeric value.
        /// </summary>
        COUNT
    }
}
