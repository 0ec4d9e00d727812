/*
 * Static holder for AirDropSpawn's event names; ON_DROP is the only one.
 */
using MMO.Common.Mathv;

namespace MMO.Common.World.SceneObjectTypes
{
  public static class AirDropSpawn
  {
    public enum Events
    {
      ON_DROP,
    }
  }
}
