/*
 * Lays out grid cells cloned from a template. With sorted set, Reposition destroys every child
 * except the template, clones the template until there are cellNum cells with zero-padded names,
 * sorts them by name and places them row by row. Without it, Reposition only places the existing
 * children in hierarchy order. Cells sit at multiples of cellWidth and cellHeight and wrap after
 * maxPerLine; a call made before Awake only sets repositionNow.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// UILoopDraggablePanel Grid 类
/// </summary>
[ExecuteInEditMode]
public class UILoopGrid : MonoBehaviour
{
    /// <summary>
    /// 排序方式
    /// </summary>
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// 滚动条类型
    /// </summary>
    public Arrangement arrangement = Arrangement.Horizontal;

    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;
    [HideInInspector]
    public bool sorted = true;
    [HideInInspector]
    public bool hideInactive = true;
    /// <summary>
    /// 重新绘制一次
    /// </summary>
    public bool repositionNow = false;
    /// <summary>
    /// 缓存的坐标
    /// </summary>
    [HideInInspector]
    public Vector3 cachePos = Vector3.zero;

    public int cellNum = 0;
    public GameObject DefaultCell;

    private bool mStarted = false;

    void Awake()
    {
        mStarted = true;
        repositionNow = false;
        cachePos = transform.localPosition;
    }

    /// <summary>
    /// Helper function used for sorting items in the grid -- by name.
    /// </summary>
    static public int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }

    /// <summary>
    /// 重新绘制
    /// </summary>
    public void Reposition()
    {
        // Before Awake has run, the call only sets repositionNow and does no layout.
        if (!mStarted)
        {
            repositionNow = true;
            return;
        }

        cellWidth = Mathf.Max(1f, cellWidth);
        cellHeight = Mathf.Max(1f, cellHeight);
        // Sizes below 1 are raised to 1, so a maxPerLine of 0 becomes one cell per line.
        maxPerLine = Mathf.Max(1, maxPerLine);

        Transform myTrans = transform;

        int x = 0;
        int y = 0;

        //是否自动排序
        if (sorted)
        {
            List<Transform> children = new List<Transform>();
            Transform trans;
            if (DefaultCell == null)
            {
                // Without an assigned DefaultCell the first child becomes the template, so the
                // grid needs at least one child at this point.
                trans = myTrans.GetChild(0);
                DefaultCell = trans.gameObject;
            }
            else
            {
                trans = DefaultCell.transform;
            }

            clearCells();
            if (trans != null)
            {
                children.Add(trans);
            }

            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans.transform, true);
            // The cell step along the arrangement axis grows to at least the template's widget
            // bounds, rounded up.
            if (arrangement == Arrangement.Horizontal)
            {
                cellWidth = Mathf.Max(Mathf.CeilToInt(bounds.size.x), cellWidth);
            }
            if (arrangement == Arrangement.Vertical)
            {
                cellHeight = Mathf.Max(Mathf.CeilToInt(bounds.size.y), cellHeight);
            }
            int charLen = cellNum.ToString().Length;

            for (int i = 0; i < cellNum - 1; i++)
            {
                GameObject go = NGUITools.AddChild(gameObject, trans.gameObject);
                // Pads with zeros to the digit count of cellNum so that names sort in numeric
                // order; with cellNum 12, clone 1 is named Cell01 and clone 10 is named Cell10.
                go.name = "Cell".PadRight(charLen - (i + 1).ToString().Length + "Cell".Length, '0') + (i + 1).ToString();
                if (go)
                {
                    // With hideInactive, an inactive clone stays as a child but gets no contents
                    // component and no position.
                    if (!hideInactive || NGUITools.GetActive(go))
                    {
                        children.Add(go.transform);
                        if (go.GetComponent<UILoopDraggablePanelContents>() == null)
                        {
                            go.AddComponent<UILoopDraggablePanelContents>();
                        }
                    }
                }
            }
            // The template takes index 0 at the same width, for example Cell00(default), which
            // sorts ahead of Cell01.
            trans.name = "Cell".PadRight(charLen - 1 + "Cell".Length, '0') + "0(default)";
            children.Sort(SortByName);
            for (int i = 0, imax = children.Count; i < imax; ++i)
            {
                Transform t = children[i];

                if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;

                float depth = t.localPosition.z;

                // Horizontal fills x across and then steps rows downward; Vertical swaps the axes.
                // With maxPerLine 3 and Horizontal, the fifth cell (x 1, y 1) lands at (cellWidth,
                // -cellHeight), and z keeps the cell's own depth.
                t.localPosition = (arrangement == Arrangement.Horizontal) ?
                    new Vector3(cellWidth * x, -cellHeight * y, depth) :
                    new Vector3(cellWidth * y, -cellHeight * x, depth);

                if (++x >= maxPerLine && maxPerLine > 0)
                {
                    x = 0;
                    ++y;
                }
            }
        }
        else
        {
            for (int i = 0; i < myTrans.childCount; i++)
            {
                Transform t = myTrans.GetChild(i);

                if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;

                float depth = t.localPosition.z;

                t.localPosition = (arrangement == Arrangement.Horizontal) ?
                    new Vector3(cellWidth * x, -cellHeight * y, depth) :
                    new Vector3(cellWidth * y, -cellHeight * x, depth);

                if (++x >= maxPerLine && maxPerLine > 0)
                {
                    x = 0;
                    ++y;
                }
            }
        }
    }

    private void clearCells()
    {
        // Walks the children backwards because DestroyImmediate removes each one from the child
        // list immediately.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform trans = transform.GetChild(i);
            if (trans.gameObject != DefaultCell)
            {
                DestroyImmediate(trans.gameObject);
            }
        }
    }
}
