/*
 * Operation sending a name and a short name and receiving a byte code and a clan id; ErrCode lists
 * the possible outcomes.
 */
namespace MMO.Common.Operations
{
    public class Cl2Rc_TryCreateClan : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryCreateClan; } }

        public enum ErrCode : byte
        {
            OK,
            UNKNOWN_ERR,
            INVALID_NAME,
            INVALID_SHORT_NAME,
            DUBLICATE_NAME,
            DUBLICATE_SHORT_NAME,
            USER_NOT_VIP,
        }

        public class Request : OperationData
        {
            public string m_name;
            public string m_shortName;
        }

        public class Response : OperationData
        {
            /// <summary>
            /// Being a byte, this can carry an ErrCode cast to byte, for example OK as 0 and
            /// USER_NOT_VIP as 6.
            /// </summary>
            public byte m_retCode;
            public int m_clanId;
        }
    }
}
