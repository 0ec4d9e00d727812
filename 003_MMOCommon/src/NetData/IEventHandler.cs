/*
 * Event handler with a settable EventDataReader and a bool-returning Exec.
 */
namespace MMO.Common.NetData
{
    public interface IEventHandler
    {
        EventDataReader Data { get; set; }
        bool Exec();   
    }
}
