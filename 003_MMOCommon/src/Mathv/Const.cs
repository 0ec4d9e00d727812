namespace MMO.Common.Mathv
{
    /// <summary>
    /// Common math constants.
    /// </summary>
    public struct Const
    {
        /// <summary>
        /// Degrees-to-radians conversion constant. (Read Only).
        /// </summary>
        public const float Deg2Rad = (float)(System.Math.PI * 2f / 360f);

        /// <summary>
        /// Constant Value For Infinity
        /// </summary>
        public const float Infinity = float.PositiveInfinity;

        /// <summary>
        /// Constant Value For Negative Infinity
        /// </summary>
        public const float NegativeInfinity = float.NegativeInfinity;

        /// <summary>
        /// Returns the constant value of Pi ( a ratio of any circle's circumference to its diameter)
        /// </summary>
        public const float PI = (float)System.Math.PI;

        /// <summary>
        /// Radians-to-degrees conversion constant. (Read Only)
        /// </summary>
        public const float Rad2Deg = (float)(360f / (System.Math.PI * 2f));
    }
}
