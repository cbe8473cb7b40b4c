/*
 * Stand-in for NGUI's UITable, which lays out its children. Kept simple: the active children, in
 * child order, go into cells of cellSize with padding between them, left to right and then
 * downwards (y decreasing); columns is the number of cells in a row, 0 meaning one row. Each
 * child's local z is kept. Lays out at Start and on Reposition.
 */
using UnityEngine;

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 cellSize = new Vector2(100f, 100f);
    public Vector2 padding;

    void Start()
    {
        Reposition();
    }

    public void Reposition()
    {
        Transform t = transform;
        int index = 0;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            int column = columns > 0 ? index % columns : index;
            int row = columns > 0 ? index / columns : 0;
            Vector3 p = child.localPosition;
            p.x = padding.x + column * (cellSize.x + padding.x);
            p.y = -(padding.y + row * (cellSize.y + padding.y));
            child.localPosition = p;
            index++;
        }
    }
}
