/*
 * Singleton for grid queries on cells of size CellSize. It provides a wall test by box overlap on
 * the Wall layer, a placement test that also rejects any Marker-layer collider at the point, and
 * conversions between world positions and integer cells.
 */
using UnityEngine;

public class GridManager : MonoBehaviour
{
    public static GridManager Instance { get; private set; }
    public const float CellSize = 1f;

    void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);
    }

    public bool IsWallAtPosition(Vector2 worldPosition)
    {
        // A box slightly smaller than a cell keeps colliders that only touch its edges out of the
        // test.
        Vector2 boxSize = Vector2.one * CellSize * 0.95f;

        Collider2D collider = Physics2D.OverlapBox(
            worldPosition,
            boxSize,
            0f,
            LayerMask.GetMask("Wall") // Только стены
        );

        return collider != null;
    }

    /// <summary>
    /// RoundToInt rounds to the nearest cell with halves to even: (2.6, -0.4) gives (3, 0), and 2.5
    /// gives 2.
    /// </summary>
    public static Vector2Int WorldToGrid(Vector2 position)
        => new Vector2Int(
            Mathf.RoundToInt(position.x / CellSize),
            Mathf.RoundToInt(position.y / CellSize));
    public bool IsValidPosition(Vector2 worldPosition)
    {        
        if (IsWallAtPosition(worldPosition))
            return false;

        Collider2D existingMarker = Physics2D.OverlapPoint(
            worldPosition,
            LayerMask.GetMask("Marker"));
        return existingMarker == null;
    }

    public static Vector2 GridToWorld(Vector2Int gridPos)
        => new Vector2(gridPos.x * CellSize, gridPos.y * CellSize);
}
