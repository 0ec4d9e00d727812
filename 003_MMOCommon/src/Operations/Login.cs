/*
 * Login operation: the request carries an access guid, a data version, a protocol string and JSON
 * parameters, and the response returns account, currency, vehicle, friend, clan, sale and
 * equipment data.
 */
using System;
using System.Collections.Generic;
using MMO.Common.Mathv;

namespace MMO.Common.Operations
{
    public class Login : BaseOperation
    {
        public override EType OpType
        {
            get { return EType.Login; }
        }

        /// <summary>
        /// Each new Request copies this constant into m_protocol, so requests use this protocol
        /// string by default.
        /// </summary>
        public static readonly string PROTOCOL_ID = "1.4.2";

        public class Request : OperationData
        {
            public string m_accessGuid;
            public string m_dataVersion;
            public string m_protocol = PROTOCOL_ID;
            /// <summary>
            /// Starts as an empty string, not null, when no parameters are set.
            /// </summary>
            public string m_jsonParams = "";
        }

        public class Response : OperationData
        {
            public ELoginType m_eLoginType;
            public int m_iAccontId;
            public String m_strConnectionToken;
            public int m_iMoney;
            public int m_iGolds;
            public string m_strUserName;

            /// <summary>
            /// Keyed by int; each entry is an SItemInfo, which converts to and from database items.
            /// </summary>
            public Dictionary<int, SItemInfo> m_vehicles;
            public Dictionary<int, string> m_friends;
            public Dictionary<int, byte> m_friendsStates;
            public int m_xp;
            public int m_iAccountType;//( 0 - простой пользователь, 1 - тестовый пользователь)
            public int m_iChatBannedMinutesTime;
            public int m_iSelectedVechicleId;
            public int m_iAccontCreateSecondsTime; //время создания аккаунта
            public int m_vipEndSecondsTime;

            public int m_clanId;
            public SalesInfo m_sales;
            public Dictionary<byte, int> m_equip;
            public byte m_removeAds;

        }
    }
}
