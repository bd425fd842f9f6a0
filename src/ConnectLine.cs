using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ConnectLine : MonoBehaviour
{
    // How many line prefabs should be generated on Awake
    private const int Stock = 10;

    /// <summary>
    /// These are static, so each Awake replaces the pool for every caller.
    /// </summary>
    private static Pool<LineController> LinesPool;
    private static Transform linesPoolHolder;

    public GameObject linePrefab;

    private static Transform linesParent;
    /// <summary>
    /// The color of the lines.
    /// </summary>
    public static Color color;

    /// <summary>
    /// Holds a stack of vector, line pair ordered by
    /// the connection sequence.
    /// </summary>
    private static List<KeyValuePair<Vector2, LineController>>
        activeLines = new List<KeyValuePair<Vector2, LineController>>();

    /// <summary>
    /// Clears the active lines pool.
    /// </summary>
    public static void CleanPool()
    {
        if (LinesPool == null)
            return;

        foreach (var line in LinesPool.Items)
        {
            Destroy(line);
        }
        LinesPool.Clear();
    }
    public static Transform LinesParent
    {
        set { linesParent = value; }
    }


    protected void Awake()
    {
        linesPoolHolder = transform;
        // Pooled lines are parked under this holder, placed far from the visible area.
        linesPoolHolder.localPosition = new Vector3(-2000, -2000, 0);
        LinesPool = new Pool<LineController>(() =>
        {
            var go = Instantiate(linePrefab);
            return go.GetComponent<LineController>();
        }, null);
        var lines = LinesPool.Preload(Stock);
        foreach (var line in lines)
        {
            line.gameObject.SetActive(false);
            line.transform.parent = linesPoolHolder;
            line.transform.localScale = Vector3.one;
            line.transform.localPosition = Vector3.zero;
            line.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Clears all the line vectors from the stack.
    /// And disables all the lines back to the pool
    /// </summary>
    public static void Clear()
    {
        // Lines are removed newest first, and each one goes back to the pool.
        while (activeLines.Count > 0)
            RemoveLast();
    }

    /// <summary>
    /// Adds the current tile's wordpos0 vector to the stack.
    /// </summary>
    /// <param name="vector">A tile's wordPos0.</param>
    public static void Add(Vector2 vector)
    {
        if (activeLines.Count > 0)
        {
            var line = LinesPool.GetFreeItem();
            // LinesParent must be set before the second tile is added.
            line.transform.parent = linesParent;
            line.transform.localScale = Vector3.one;

            //setting the line object from the pool, wiith the position vector as key, to 
            //be used in the RemoveLast function
            var keyValuePair = new KeyValuePair<Vector2, LineController>(vector, line);
            activeLines.Add(keyValuePair);

            //get the last two tiles to calculate the direction of the next tile
            int lastIndex = activeLines.Count;
            // The new entry is already in the list, so the previous tile is at Count - 2. The
            // segment is drawn from the previous tile toward the new one.
            var firstTileKeyValue = activeLines[lastIndex - 2];
            var secTileKeyValue = activeLines[lastIndex - 1];

            var direction = secTileKeyValue.Key - firstTileKeyValue.Key;
            direction = direction.normalized;

            //the line would be placed in the direction of the origin, so we 
            //need to add it his tileWidth/height size in respect to the direction
            var linePos = new Vector3(firstTileKeyValue.Key.x, firstTileKeyValue.Key.y, 0);
            linePos.x += tileWidth * direction.x;
            linePos.y += tileHeight * direction.y;

            //The magic angle of the direction of the lines, so that the next lines would
            //follow the last tile direction
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            var rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            line.transform.localRotation = rotation;

            //sets the position of the line at the origin node
            line.transform.localPosition = linePos;
            SetColor(line);

            //and enable the gameobject for visualization
            line.gameObject.SetActive(true);
        }
        else
        {
            // The first tile only anchors the sequence and gets no line, so its entry holds null,
            // and every reader of activeLines skips null values.
            var keyValuePair = new KeyValuePair<Vector2, LineController>(vector, null);
            activeLines.Add(keyValuePair);
        }
    }

    /// <summary>
    /// Width of the connected tiles
    /// </summary>
    private static int tileWidth { get { return 40; } }
    /// <summary>
    /// Height of the connected tiles
    /// </summary>
    private static int tileHeight { get { return 36; } }

    /// <summary>
    /// Clears the lines when this game object is being
    /// disabled.
    /// </summary>
    public static void Disable()
    {
        Clear();
    }

    /// <summary>
    /// Sets the color of the lines by letter type.
    /// </summary>
    /// <param name="type">Type of the tile, eg. 0 for non special</param>
    public static void SetColorByType(int type)
    {
        // When the type has no colour, the current colour is kept and later lines still use it.
        Color found;
        if (!GameModeAssets.get().LineColors.TryGetValue(type, out found))
            return;
        color = found;
        foreach (var activeLinesPair in activeLines)
        {
            if (activeLinesPair.Value == null) continue;
            SetColor(activeLinesPair.Value);
        }
    }

    private static void SetColor(LineController line)
    {
        foreach (var widget in line.toTint)
        {
            widget.color = color;
        }

        // The RGB matches the line colour and only the alpha is fixed.
        var transluscentColor = new Color(color.r, color.g, color.b, .3529412f);
        foreach (var widget in line.toTintWithAlpha)
        {
            widget.color = transluscentColor;
        }
    }

    /// <summary>
    /// Removes the last tile's wordPos0 vector from the stack.
    /// And disables the associated Lines game object back to the pool.
    /// </summary>
    public static void RemoveLast()
    {
        if (activeLines.Count > 0)
        {
            var keyValuePair = activeLines.Last();
            activeLines.Remove(keyValuePair);


            var line = keyValuePair.Value;
            if (line != null)
            {
                LinesPool.FlagFreeItem(line);
                line.transform.parent = linesPoolHolder;


                line.transform.localPosition = Vector3.zero;
                line.transform.localScale = Vector3.one;

                line.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {

    }
}
