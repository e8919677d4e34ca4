/*
 * Lets the player place direction markers by click and drag on the grid. A press picks the cell
 * under the mouse. Pressing on an existing marker removes it and refunds one; otherwise a drag
 * starts if any markers are left. While dragging, a half-transparent preview turns toward the
 * drag, and a release beyond minDragDistance instantiates the prefab for the dominant axis, with
 * markerPrefabs indexed 0 up, 1 right, 2 down, 3 left.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class MarkerPlacer : MonoBehaviour
{
    [Header("Marker Settings")]
    public GameObject[] markerPrefabs;
    public int maxMarkers = 3;
    public TMP_Text markersText;
    private int availableMarkers;

    [Header("Drag Settings")]
    public float minDragDistance = 0.3f;
    private Vector2 dragStartPosition;
    private bool isDragging;

    private Camera mainCamera;
    private GameObject previewMarker;
    private Transform gridParent;

    void Start()
    {
        mainCamera = Camera.main;
        availableMarkers = maxMarkers;
        gridParent = GameObject.Find("Grid").transform;
        UpdateUI();
    }

    void Update()
    {
        // Redrawn every frame, so counts changed by removal or placement show without extra calls.
        UpdateUI();
        // Presses over UI elements do not start a drag.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            StartDrag();
        }

        if (isDragging) UpdateDrag();

        if (Input.GetMouseButtonUp(0) && isDragging)
        {
            EndDrag();
        }
    }

    void StartDrag()
    {
        Vector2 mouseWorldPoint = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2Int gridPos = GetGridPositionFromWorld(mouseWorldPoint);

        // For example, a mouse at (2.7, 3.2) floors to cell (2, 3), giving the point (2, 3.5).
        Vector2 clickPosition = GetGridCellCenter(gridPos);

        if (GridManager.Instance.IsWallAtPosition(clickPosition)) return;

        Collider2D existingMarker = Physics2D.OverlapPoint(
            clickPosition,
            LayerMask.GetMask("Marker"));

        // Removing takes priority and ends the press without dragging.
        if (existingMarker != null && existingMarker.CompareTag("Marker"))
        {
            Destroy(existingMarker.gameObject);
            availableMarkers++;
            return;
        }

        // With no markers left, the press does nothing further.
        if (availableMarkers > 0)
        {
            isDragging = true;
            dragStartPosition = clickPosition;
        }
    }

    private Vector2Int GetGridPositionFromWorld(Vector2 worldPosition)
    {
        return new Vector2Int(
            Mathf.FloorToInt(worldPosition.x),
            Mathf.FloorToInt(worldPosition.y)
        );
    }

    void UpdateDrag()
    {
        Vector2 currentMousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 dragVector = currentMousePos - dragStartPosition;

        // The preview is made on the first drag frame and shows the up sprite until the drag
        // passes minDragDistance.
        if (previewMarker == null && availableMarkers > 0)
        {
            previewMarker = new GameObject("PreviewMarker");
            SpriteRenderer sr = previewMarker.AddComponent<SpriteRenderer>();
            sr.sprite = markerPrefabs[0].GetComponent<SpriteRenderer>().sprite;
            sr.color = new Color(1, 1, 1, 0.5f);
            previewMarker.transform.position = dragStartPosition;
            previewMarker.transform.SetParent(gridParent);
            previewMarker.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        }

        if (previewMarker != null && dragVector.magnitude > minDragDistance)
        {
            Vector2Int direction = GetDragDirection(dragVector.normalized);
            int markerIndex = DirectionToIndex(direction);

            previewMarker.GetComponent<SpriteRenderer>().sprite =
                markerPrefabs[markerIndex].GetComponent<SpriteRenderer>().sprite;

            // Each index turns a further -90 degrees, so right (index 1) is rotated 90 degrees
            // clockwise.
            previewMarker.transform.rotation = Quaternion.Euler(0, 0, markerIndex * -90);
        }
    }

    void EndDrag()
    {
        isDragging = false;
        Vector2 dragEndPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 dragVector = dragEndPosition - dragStartPosition;

        if (previewMarker != null)
        {
            Destroy(previewMarker);
            previewMarker = null;
        }

        // Short drags place nothing and leave the count unchanged.
        if (dragVector.magnitude < minDragDistance) return;

        Vector2Int direction = GetDragDirection(dragVector.normalized);
        PlaceMarker(dragStartPosition, direction);
    }

    private Vector2 GetGridCellCenter(Vector2Int gridPos)
    {
        float centerY = gridPos.y + 0.5f;
        return new Vector2(gridPos.x, centerY);
    }

    private Vector2Int GetDragDirection(Vector2 normalizedVector)
    {
        // The longer axis wins and ties go vertical: (0.8, 0.6) gives right, (0.6, -0.8) gives
        // down, and an exact diagonal gives up or down.
        return Mathf.Abs(normalizedVector.x) > Mathf.Abs(normalizedVector.y)
             ? (normalizedVector.x > 0 ? Vector2Int.right : Vector2Int.left)
             : (normalizedVector.y > 0 ? Vector2Int.up : Vector2Int.down);
    }

    private int DirectionToIndex(Vector2Int direction)
    {
        if (direction == Vector2Int.up) return 0;
        if (direction == Vector2Int.right) return 1;
        if (direction == Vector2Int.down) return 2;
        // Any vector other than up, right or down maps to 3.
        return 3;
    }

    void PlaceMarker(Vector2 position, Vector2Int direction)
    {
        int markerIndex = DirectionToIndex(direction);
        if (markerIndex == -1) return;

        GameObject marker = Instantiate(
            markerPrefabs[markerIndex],
            position,
            Quaternion.Euler(0, 0, markerIndex * -90)
        );

        marker.transform.SetParent(gridParent);

        availableMarkers--;
    }

    void UpdateUI()
    {
        markersText.text = $"{availableMarkers}/{maxMarkers}";

    }
}
