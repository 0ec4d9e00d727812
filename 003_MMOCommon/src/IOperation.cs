/*
 * An operation keyed by EType and attached to a manager, which creates its handlers.
 */
using System;

using MMO.Common.Operations;

namespace MMO.Common
{
    public interface IOperation : IDisposable
    {
        EType OpType { get; }
        IOperationsManager OpManager { get; set; }

        IOperationHandler CreateHandler();
    }
}
