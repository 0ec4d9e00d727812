using UnityEngine;

namespace World
{
    /// <summary>
    /// An alternative prefab for one shape family of a TileBrushEx.
    /// </summary>
    [System.Serializable]
    public class VariantTile
    {
        public ETileVariantType type;
        public Transform tile;
    }
}
