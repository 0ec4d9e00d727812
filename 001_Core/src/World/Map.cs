using System.Collections.Generic;
using UnityEngine;
using World;

/// <summary>
/// Grid of the level's tile brushes. Each brush below the map sits in the cell under its position
/// (x along world x, y along world z, m_cellSize units a cell); on Start every brush takes its
/// shape from its neighbours.
/// </summary>
public class Map : MonoBehaviour
{
    public float m_cellSize = 1.0f;

    private Dictionary<(int, int), List<TileBrush>> m_cells = new Dictionary<(int, int), List<TileBrush>>();

    private void Start()
    {
        foreach (TileBrush brush in GetComponentsInChildren<TileBrush>())
        {
            Vector3 pos = brush.transform.position;
            var cell = (Mathf.RoundToInt(pos.x / m_cellSize), Mathf.RoundToInt(pos.z / m_cellSize));
            List<TileBrush> list;
            if (!m_cells.TryGetValue(cell, out list))
            {
                list = new List<TileBrush>();
                m_cells[cell] = list;
            }
            list.Add(brush);
        }

        foreach (var pair in m_cells)
        {
            foreach (TileBrush brush in pair.Value)
            {
                brush.UpdateTile(pair.Key.Item1, pair.Key.Item2, this);
            }
        }
    }

    /// <summary>
    /// The brush named brushName in cell (x, y), or null.
    /// </summary>
    public TileBrush GetTileBrush(int x, int y, string brushName)
    {
        List<TileBrush> list;
        if (!m_cells.TryGetValue((x, y), out list))
        {
            return null;
        }
        return list.Find(b => b.m_name == brushName);
    }
}
