namespace MMO.Common
{
    /// <summary>
    /// Names of item properties shared by server and client.
    /// </summary>
    public static class ItemPropertiesName
    {
        public const string Name = "name";
    }
}
