/*
 * Handler for one run of an operation: Start takes the request data, Update reports progress as
 * EOpRet, and End closes it.
 */
using System;
using System.Collections.Generic;

using MMO.Common.Operations;

namespace MMO.Common
{
    public interface IOperationHandler : IDisposable
    {
        EOpRet Start(Dictionary<byte, object> arData);
        EOpRet Update();
        void End();

        OperationData GetRequest();
        OperationData GetResponse();

        void OnWaitResponse();
        void OnFauled(ReturnCode code);
    }
}
