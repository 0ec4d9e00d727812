namespace MMO.Client.Unity.World.Objects
{
    /// <summary>
    /// NONE is 0, so a default-initialized field means no damage animation.
    /// </summary>
    public enum EDamageAnimMode
    {
        /// <summary>
        /// Animation disable
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Animation via underground
        /// </summary>
        UNDERGROUND,
        /// <summary>
        /// Animation via change textures frames
        /// </summary>
        FRAMES
    }
}
