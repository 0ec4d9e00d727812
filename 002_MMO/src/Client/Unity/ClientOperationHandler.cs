using System.Collections.Generic;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Client side of one request: the sender fills Request; the reply fills Response, or a failed
    /// reply leaves Response as new and tells its ReturnCode.
    /// </summary>
    public class ClientOperationHandler<TRequest, TResponse> : IOperationHandler
        where TRequest : OperationData, new()
        where TResponse : OperationData, new()
    {
        public TRequest Request { get; private set; }
        public TResponse Response { get; private set; }
        public ReturnCode ReturnCode { get; private set; }

        EOpRet m_ret = EOpRet.IN_PROGRESS;

        public ClientOperationHandler()
        {
            Request = new TRequest();
            Response = new TResponse();
        }

        /// <summary>
        /// Reads the reply.
        /// </summary>
        public EOpRet Start(Dictionary<byte, object> arData)
        {
            Response.From(arData);
            m_ret = EOpRet.SUCCESS;
            return m_ret;
        }

        public EOpRet Update()
        {
            return m_ret;
        }

        public void End()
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

        public void OnWaitResponse()
        {
        }

        public void OnFauled(ReturnCode code)
        {
            ReturnCode = code;
            m_ret = EOpRet.FAULED;
        }

        public void Dispose()
        {
        }
    }
}
