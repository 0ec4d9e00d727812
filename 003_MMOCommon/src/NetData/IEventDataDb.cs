/*
 * Looks up an IEventHandler instance for a given EDataType code.
 */
namespace MMO.Common.NetData
{
    public interface IEventDataDb
    {
        IEventHandler Instance(EDataType type);
    }
}
