/*
 * Holds database connection and C# generation settings in a ScriptableObject, plus a value wrapper
 * that can be marked null. Instance loads the Sql2CsSettings asset from Resources on first access
 * and caches it in a static field. If no usable asset is found, it creates an in-memory instance
 * that carries the field defaults shown below. Variant<T> pairs a value with a null flag, and Id
 * is its long form.
 */
using UnityEngine;

namespace Sql2Cs
{
    public class Settings : ScriptableObject
    {
        static Settings s_settings = null;
        public static Settings Instance
        {
            get
            {
                if (s_settings == null)
                {
                    // The as-cast turns an asset of the wrong type into null, so a missing asset
                    // and a mistyped one both fall through to the default instance.
                    s_settings = Resources.Load("Sql2CsSettings") as Settings;
                    if (s_settings == null)
                    {
                        s_settings = ScriptableObject.CreateInstance<Settings>();
                    }
                }
                return s_settings;
            }
        }


        [Header("Database connection")]
        public string Server = "localhost";

        public int Port = 3306;

        public string Database = "DB_NAME";

        public string User = string.Empty;

        public string Password = string.Empty;

        public bool Pooling = true;

        public string AdditionOptions = string.Empty;


        [Header("C# generating")]
        public string ExportDir = "Assets/Scripts/Db/Export";

        public string InterfaceName = "Data";

        public string Namespace = "StaticData";

        public string DbVariantClassName = "Sql2Cs.Variant";

        public string[] SkipTables;

        public string[] JsonTables;
    }

    /// <summary>
    /// Mutable wrapper holding one value of T. Id fixes T to long. IsNull marks a column that
    /// holds no value; assigning Value clears it.
    /// </summary>
    public class Variant<T>
    {
        private T m_val;
        private bool m_isNull;

        /// <summary>
        /// This form leaves m_isNull false, so the value counts as present; Id uses it.
        /// </summary>
        public Variant(T val)
        {
            m_val = val;
        }

        public Variant(T val, bool isNull)
        {
            m_val = val;
            m_isNull = isNull;
        }

        public T Value
        {
            get { return m_val; }
            set { m_val = value; m_isNull = false; }
        }

        public bool IsNull
        {
            get { return m_isNull; }
        }
    }

    public class Id : Variant<long>
    {
        public Id(long val) : base(val)
        {

        }
    }
}
