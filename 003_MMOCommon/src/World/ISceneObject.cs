/*
 * Scene object with a type, id, position, rotation and parent. Init takes a Hashtable of
 * properties, and properties are read and written by string name. ToSerialize and FromSerialize
 * convert the object to and from a wrapper.
 */
using System.Collections;
using MMO.Common.Mathv;

namespace MMO.Common.World
{
    public interface ISceneObject
    {
        string  Type { get; }
        int  Id { get; }
        Vec3  Pos { get; }
        Vec3  RotEuler { get; }
        ISceneObject Parent { get; }
        bool Updatable { get; }
        bool Enabled { get; set; }

        Hashtable InitialProperties { get; set; }

        void Init(Hashtable properties);
        void OnUpdate();
        
        bool IsHaveProperty(string strName);
        bool SetProperty(string strName, object val);
        object GetProperty(string strName);
        
        SceneObjectSerializeWrapper ToSerialize();
        void FromSerialize(SceneObjectSerializeWrapper wrapper);
    }
}
