namespace MMO.Common.Operations
{
    public abstract class BaseOperation : IOperation
    {
        public abstract EType OpType { get; }

        public IOperationsManager OpManager { get; set; }

        /// <summary>
        /// Only the side that serves the operation has a handler; elsewhere it is null.
        /// </summary>
        public virtual IOperationHandler CreateHandler()
        {
            return null;
        }

        public virtual void Dispose()
        {
            if (OpManager != null)
                OpManager.UnRegister(OpType);
        }
    }
}
