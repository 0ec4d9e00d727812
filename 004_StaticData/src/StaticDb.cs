using Sql2Cs;
using StaticData;
using UnityEngine;

/// <summary>
/// The game's static tables, read once from the shipped Resources/StaticDb.json: an object of Data's
/// tables by name, each row under its id (level2killxp under caster_level).
/// </summary>
public static class StaticDb
{
    static Data s_instance = null;

    public static Data Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = JSON.Deserialize<Data>(Resources.Load<TextAsset>("StaticDb").text);
            }
            return s_instance;
        }
    }
}
