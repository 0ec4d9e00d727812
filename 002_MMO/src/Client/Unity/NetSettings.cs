using System;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Where the client connects: server address, Photon application and the world to enter.
    /// </summary>
    public class NetSettings
    {
        public String ApplicationName
        {
            get;
            set;
        }

        public String ServerAddress
        {
            get;
            set;
        }

        public String WorldName
        {
            get;
            set;
        }
    }
}
