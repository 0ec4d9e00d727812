/*
 * Holds operations keyed by EType, steps them in Update, and takes requests and responses for a
 * given type together with a ReturnCode.
 */
using System.Collections.Generic;

using MMO.Common.Operations;

namespace MMO.Common
{
    public interface IOperationsManager
    {
        bool Register(IOperation op);
        bool UnRegister(EType eType);
        void Update();

        Dictionary<byte, object> OnOperationRequested(EType eType, Dictionary<byte, object> data, out ReturnCode returnCode);
        bool OnOperationResponsed(EType eType, Dictionary<byte, object> data, ReturnCode returnCode);
    }
}
