/*
 * Message data holding two strings, a guid and a text, tagged by Type.
 */
using System;
namespace MMO.Common.NetData
{
    public class Rc2Cl_QuestionTask : Data
    {
        public string m_guid;
        public string m_text;

        public override EDataType Type { get { return EDataType.Rc2Cl_QuestionTask; } }

        /// <summary>
        /// Both strings start empty rather than null.
        /// </summary>
        public Rc2Cl_QuestionTask()
            : this("", "")
        {
        }

        public Rc2Cl_QuestionTask(string guid, string text)
        {
            m_guid = guid;
            m_text = text;
        }
    }
}
