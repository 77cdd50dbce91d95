/*
 * Lays out the direct children of this object in a row, a column, or both at once. Layout measures
 * each active child's widget bounds, sums their sizes with _gap between them, and derives a start
 * offset from _align. It then sorts the children by their current position and moves each one
 * against the running total so they sit edge to edge. Inactive children are parked at a far
 * position, or right after the previous child. Nothing runs until Layout is called, and SetGap
 * alone does not re-layout.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UILayout : MonoBehaviour
{
    private enum Align
    {
        LEFT,
        CENTER,
        RIGHT,
        TOP,
        BOTTOM,
        MIDDLE,
        TOP_LEFT,
        TOP_CENTER,
        TOP_RIGHT,
        MIDDLE_LEFT,
        MIDDLE_CENTER,
        MIDDLE_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_CENTER,
        BOTTOM_RIGHT,
    }

    [SerializeField]
    private Align _align = Align.CENTER;

    [SerializeField]
    private int _gap;

    /// <summary>
    /// The screen size captured at each Layout; an inactive first child is moved to the negative of
    /// it on the laid-out axes.
    /// </summary>
    private int minValueX;
    private int minValueY;

    [SerializeField]
    private bool isGenerate;

    public void SetGap(int g)
    {
        _gap = g;
    }

    public void Layout()
    {
        minValueX = Screen.width;
        minValueY = Screen.height;

        float totalX = 0f;
        float totalY = 0f;
        // index order offset
        List<Transform> tlist = new List<Transform>();
        // child bounds list
        Dictionary<Transform, Bounds> dic = new Dictionary<Transform, Bounds>();

        // Sizes include a gap after every active child. For example, widths 100 and 60 with gap 10
        // total 180, and the trailing gap removed below leaves 170.
        foreach (Transform child in transform)
        {
            tlist.Add(child);
            if (child.gameObject.activeSelf)
            {
                Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, child);
                dic.Add(child , bounds);
                totalX += bounds.max.x - bounds.min.x + _gap;
                totalY += bounds.max.y - bounds.min.y + _gap;
            }
        }

        // With no active children the total stays 0, and no gap is removed.
        if (totalX != 0)
        {
            totalX -= _gap;
        }

        if (totalY != 0)
        {
            totalY -= _gap;
        }

        float offsetX = 0;
        float offsetY = 0;
        bool changeX = false;
        bool changeY = false;

        // The offsets place the whole run relative to the origin. CENTER with totalX 170 gives
        // offsetX -85, so the row spans -85 to 85. For the vertical cases, offsetY of -totalY puts
        // the first top edge at 0. Half of that centres the column, and 0 ends the last child at
        // 0.
        switch (_align)
        {
            case Align.LEFT:
                offsetX = 0;
                changeX = true;
                break;
            case Align.CENTER:
                offsetX = -(totalX * 0.5f);
                changeX = true;
                break;
            case Align.RIGHT:
                offsetX = -totalX;
                changeX = true;
                break;
            case Align.TOP:
                offsetY = -totalY;
                changeY = true;
                break;
            case Align.MIDDLE:
                offsetY = -(totalY * 0.5f);
                changeY = true;
                break;
            case Align.BOTTOM:
                offsetY = 0;
                changeY = true;
                break;
            case Align.TOP_LEFT:
                offsetX = 0;
                offsetY = -totalY;
                changeX = changeY = true;
                break;
            case Align.MIDDLE_LEFT:
                offsetX = 0;
                offsetY = -(totalY * 0.5f);
                changeX = changeY = true;
                break;
            case Align.BOTTOM_LEFT:
                offsetX = offsetY = 0;
                changeX = changeY = true;
                break;
            case Align.TOP_CENTER:
                offsetX = -(totalX * 0.5f);
                offsetY = -totalY;
                changeX = changeY = true;
                break;
            case Align.MIDDLE_CENTER:
                offsetX = -(totalX * 0.5f);
                offsetY = -(totalY * 0.5f);
                changeX = changeY = true;
                break;
            case Align.BOTTOM_CENTER:
                offsetX = -(totalX * 0.5f);
                offsetY = 0;
                changeX = changeY = true;
                break;
            case Align.TOP_RIGHT:
                offsetX = -totalX;
                offsetY = -totalY;
                changeX = changeY = true;
                break;
            case Align.MIDDLE_RIGHT:
                offsetX = -totalX;
                offsetY = -(totalY * 0.5f);
                changeX = changeY = true;
                break;
            case Align.BOTTOM_RIGHT:
                offsetX = -totalX;
                offsetY = 0;
                changeX = changeY = true;
                break;
        }

        // Vertical layouts sort by descending y and the others by ascending x, so children keep
        // their current on-screen order. Inactive children are sorted too.
        tlist.Sort((Transform x, Transform y) =>
        {
            Vector3 xPos = x.localPosition;
            Vector3 yPos = y.localPosition;
            if (changeY)
            {
                return yPos.y.CompareTo(xPos.y);
            }
            else
            {
                return xPos.x.CompareTo(yPos.x);
            }
        });

        // calc and set localPosition
        // totalY keeps the full height so children are laid from the top down.
        totalX = 0f;
        for (int i = 0; i < tlist.Count; i++)
        {
            Transform t = tlist[i];
            Vector3 lp = t.localPosition;
            if (dic.ContainsKey(t))
            {
                Bounds bb = dic[t];
                // Bounds are measured in this object's space and already include the child's
                // current offset, so lp.x - bb.min.x is the distance from the child's pivot to its
                // left edge.
                float x = lp.x;
                float y = lp.y;
                if ( changeX )
                {
                    // Shifts each child so its left or top edge lands on the running total,
                    // then moves the total past it and the gap.
                    x += totalX - bb.min.x + offsetX;
                    totalX += bb.max.x - bb.min.x + _gap;
                }

                if (changeY)
                {
                    // Places the child's top edge at the remaining height plus offsetY, then
                    // lowers the remainder by its height and the gap, so each next child sits
                    // below.
                    y += totalY - bb.max.y + offsetY;
                    totalY -= bb.max.y - bb.min.y + _gap;
                }
                t.localPosition = new Vector3(x, y , lp.z);
            }
            else
            {
                // An inactive first child goes far off on the moved axes. Later ones sit 0.001
                // past the previous child, so the next sort keeps them just after it.
                if (i == 0)
                {
                    t.localPosition = new Vector3(changeX ? -minValueX : lp.x, changeY ? -minValueY : lp.y, lp.z);
                }
                else
                {
                    Transform bt = tlist[i - 1];
                    Vector3 b = bt.localPosition;
                    t.localPosition = new Vector3(changeX ? b.x + 0.001f : lp.x, changeY ? b.y - 0.001f : lp.y, lp.z);

                }
            }
        }
    }
}
