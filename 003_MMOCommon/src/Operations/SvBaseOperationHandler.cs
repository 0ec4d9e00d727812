using System.Collections.Generic;

namespace MMO.Common.Operations
{
    /// <summary>
    /// Server side of one request: Start fills Request from the client's data and runs OnStart,
    /// which fills Response.
    /// </summary>
    public abstract class SvBaseOperationHandler<TRequest, TResponse, TPeer> : IOperationHandler
        where TRequest : OperationData, new()
        where TResponse : OperationData, new()
    {
        public TPeer Peer { get; private set; }
        public TRequest Request { get; private set; }
        public TResponse Response { get; private set; }

        EOpRet m_ret = EOpRet.IN_PROGRESS;

        protected SvBaseOperationHandler(TPeer peer)
        {
            Peer = peer;
            Request = new TRequest();
            Response = new TResponse();
        }

        public abstract EOpRet OnStart();

        public EOpRet Start(Dictionary<byte, object> arData)
        {
            Request.From(arData);
            m_ret = OnStart();
            return m_ret;
        }

        /// <summary>
        /// The whole job runs in Start, so Update only reports its result.
        /// </summary>
        public virtual EOpRet Update()
        {
            return m_ret;
        }

        public virtual void End()
        {
        }

        public OperationData GetRequest()
        {
            return Request;
        }

        public OperationData GetResponse()
        {
            return Response;
        }

        public virtual void OnWaitResponse()
        {
        }

        public virtual void OnFauled(ReturnCode code)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
