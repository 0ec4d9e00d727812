namespace MMO.Common.Operations
{
    /// <summary>
    /// Show an emoji over the sender's avatar to the other players.
    /// </summary>
    public class Cl2Sv_SendEmojiMessage : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_SendEmojiMessage; } }

        public class Request : OperationData
        {
            public string m_emoji;
        }

        public class Response : OperationData
        {
        }
    }
}
