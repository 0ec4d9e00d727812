/*
 * Property that accepts a new value as a plain object through SetValue.
 */
namespace MMO.Common.World.SceneObjectTypes
{
    public interface IProperty
    {
        void SetValue(object val);
    }
}
