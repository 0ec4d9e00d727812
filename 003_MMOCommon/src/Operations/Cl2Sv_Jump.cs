/*
 * A jump needs no data either way: Request and Response are both empty, so only OpType identifies
 * the operation.
 */
namespace MMO.Common.Operations
{
    /// <summary>
    /// The sender's avatar jumps.
    /// </summary>
    public class Cl2Sv_Jump : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_Jump; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
        }
    }
}
