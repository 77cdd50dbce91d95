/*
 * Scrolls a clipped NGUI panel over a data list while reusing a fixed set of cell GameObjects,
 * moving a whole line of cells to the far end when the leading line leaves view and more data lies
 * beyond. Press and Drag move the panel and build momentum. LateUpdate builds at most one cell per
 * frame from a prefab, lets momentum coast, and flushes queued cell refreshes through
 * onContentUpdate. The shared counter count holds how many data lines lie before the first cell
 * line, so a cell shows data index count * maxPerLine plus the grid slot taken from its local
 * position. Selection, grey and disabled states are kept as data indices and shifted on every
 * insert or removal, and calls made before the cells exist are stored and replayed once enough
 * cells are built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Needs a UIPanel on the same object. Awake takes it as the clipping panel that every move, clip
/// offset change and visibility test works against, and looks for the UILoopGrid among the children
/// when none is assigned.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UILoopDraggablePanel : MonoBehaviour
{
    /// <summary>
    /// Only Always is tested, in InitBars, where it forces a scroll bar visible; any other value
    /// shows a bar only when the content overflows that axis.
    /// </summary>
    public enum ShowCondition
    {
        Always,
        OnlyIfNeeded,
        WhenDragging
    }

    /// <summary>
    /// Only MomentumAndSpring changes behaviour: with it RestrictWithinBounds springs back to the
    /// limit, and with any other value it jumps there at once.
    /// </summary>
    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring
    }

    /// <summary>
    /// Direction the content moves, taken from the sign of the drag offset or momentum along the
    /// scroll axis. Loop uses it to pick which edge line to recycle, and updatePanel uses it to
    /// step count; None is only the starting value.
    /// </summary>
    public enum DragDirection
    {
        None,

        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// Raised by the click listeners that LateUpdate attaches to the colliders of each new cell,
    /// with the cell root as item and the clicked collider's object as target.
    /// </summary>
    public delegate void OnContentClick(UILoopDraggablePanel dragPanel, GameObject item, GameObject target);
    public OnContentClick onContentClick;
    /// <summary>
    /// Cell root and frame of the last click on a cell's own collider; together they drop a second
    /// delivery of that click within the same frame.
    /// </summary>
    private GameObject mLastClicked;
    private int mLastClickFrame = -1;

    /// <summary>
    /// Called for a cell after its state is set, and only when its slot maps to data; a cell
    /// without data is deactivated instead.
    /// </summary>
    public delegate void OnContentUpdate(UILoopDraggablePanel dragPanel, GameObject go);
    public OnContentUpdate onContentUpdate;

    /// <summary>
    /// Raised when a selection change reaches a visible cell and the caller asked for notification,
    /// with isSelected telling select from deselect.
    /// </summary>
    public delegate void OnContentSelected(UILoopDraggablePanel dragPanel, GameObject go, bool isSelected);
    public OnContentSelected onContentSelected;

    /// <summary>
    /// Raised from LateUpdate after a sideways page swipe steps the UIPageTag, with its new page
    /// index.
    /// </summary>
    public delegate void OnPageIndexChanged(UILoopDraggablePanel dragPanel, int index);
    public OnPageIndexChanged onPageIndexChanged;

    /// <summary>
    /// Raised once per LateUpdate that flushed at least one queued cell refresh.
    /// </summary>
    public delegate void OnUpdateFinished(UILoopDraggablePanel dragPanel);
    public OnUpdateFinished onUpdateFinished;

    /// <summary>
    /// Raised right after LateUpdate builds and positions a new cell and wires its click listeners.
    /// </summary>
    public delegate void OnCellAdded(GameObject go);
    public OnCellAdded onCellAdded;

    //是否将在所能看到的区域内禁止拖动
    public bool disableDragIfFits = false;
    /// <summary>
    /// When set, the next LateUpdate clears it and drops the cached bounds, so they are measured
    /// again.
    /// </summary>
    public bool repositionClipping = false;

    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;

    /// <summary>
    /// Raised when the touch is released, and again when coasting momentum falls below the stop
    /// threshold.
    /// </summary>
    public delegate void OnDragFinished();
    public OnDragFinished onDragFinished;

    /// <summary>
    /// When true, a selection, grey or disable change also queues the affected cell for a full
    /// onContentUpdate refresh.
    /// </summary>
    public bool updateOnStateChange = false;

    /// <summary>
    /// When true, addOrRemoveSelect toggles a clicked cell, so clicking the only selected cell
    /// deselects it; otherwise that click keeps it selected.
    /// </summary>
    public bool selectedCanBeNone = false;

    Transform mTrans;
    UIPanel mPanel;
    Plane mPlane;
    Vector3 mLastPos;
    bool mPressed = false;
    /// <summary>
    /// Bounds cache for the bounds property. Clearing mCalculatedBounds forces the next read to
    /// measure all widgets again, which Press, cell creation and repositionClipping do.
    /// </summary>
    Bounds mBounds;
    bool mCalculatedBounds = false;
    /// <summary>
    /// Result of shouldMove taken at press time; Drag and momentum coasting do nothing while it is
    /// false.
    /// </summary>
    bool mShouldMove = false;
    bool mIgnoreCallbacks = false;
    private bool mDragStarted = false;

    /// <summary>
    /// Set when setSelected runs before Init. LateUpdate then replays the stored selection once
    /// enough cells exist, through setSelected's branch for an index that is already selected.
    /// </summary>
    private bool LateSelected = false;
    /// <summary>
    /// Set when gotoData runs before all cells are built; LateUpdate retries the stored index once
    /// the cells cover the data or the grid is full.
    /// </summary>
    private bool LateGoto = false;

    [HideInInspector]
    public bool restrictWithinPanel = true;
    [HideInInspector]
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    [HideInInspector]
    public bool smoothDragStart = true;
    /// <summary>
    /// Only the axis that is 1 matters. Awake replaces this with a unit vector along the scroll
    /// axis, checking x first, so the default of all ones gives horizontal scrolling. Drag
    /// multiplies offsets by it, which zeroes movement across the scroll axis.
    /// </summary>
    public Vector3 scale = Vector3.one;
    [HideInInspector]
    public float momentumAmount = 35f;
    public Vector2 relativePositionOnReset = Vector2.zero;
    [HideInInspector]
    public bool iOSDragEmulation = true;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    /// <summary>
    /// Movement of the dragged object.
    /// </summary>
    Vector3 mMomentum = Vector3.zero;
    /// <summary>
    /// Setting momentum from outside also marks the panel as movable, so LateUpdate coasts it on
    /// the next frame.
    /// </summary>
    public Vector3 currentMomentum
    {
        get { return mMomentum; }
        set { mMomentum = value; mShouldMove = true; }
    }

    /// <summary>
    /// Touch that is dragging the panel, with -10 meaning none. Drag claims the current touch, and
    /// Press frees it when that touch lifts.
    /// </summary>
    private int mDragID = -10;
    /// <summary>
    /// Total touch movement at the first Drag call of a gesture. With smoothDragStart it is
    /// subtracted from later touch positions, so the content does not jump by the distance covered
    /// before dragging began.
    /// </summary>
    private Vector2 mDragStartOffset = Vector2.zero;
    /// <summary>
    /// items holds the reused cells in creation order and datas the full list; a cell shows
    /// datas[count * maxPerLine + slot], where slot comes from getItemIndex.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();
    private List<object> datas = new List<object>();

    /// <summary>
    /// Selected data indices in the order they were added, so curSelectedIndex reads the oldest.
    /// This list, mGreys and mDisables hold data indices, not cell slots, and addData and
    /// removeData shift them.
    /// </summary>
    private List<int> mSelects = new List<int>();
    /// <summary>
    /// Cap on selections held at once, 0 meaning no cap; reaching it greys every unselected index
    /// through checkSelectItems.
    /// </summary>
    public int maxSelectNum = 10;
    /// <summary>
    /// Cells waiting for a refresh in LateUpdate; addUpdateItem adds each cell at most once.
    /// </summary>
    private List<GameObject> ShouldUpdateItems = new List<GameObject>();
    /// <summary>
    /// Deferred selection and goto targets, -1 when none, used by LateUpdate together with
    /// LateSelected and LateGoto.
    /// </summary>
    private int ShouldSelectedIndex = -1;
    private bool ShouldSendSelected = true;
    private int ShouldGotoIndex = -1;

    //置灰
    private List<int> mGreys = new List<int>();
    /// <summary>
    /// Disabled data indices. A disabled cell ignores clicks in addOrRemoveSelect, and its state
    /// wins over every other in GetCellState.
    /// </summary>
    private List<int> mDisables = new List<int>();
    /// <summary>
    /// When true, selecting an index first clears every other selection.
    /// </summary>
    public bool isSingleSelection = true;

    void OnPanelChange() { UpdatePanelChange(true); }

    /// <summary>
    /// itemLine is the number of cell lines (cellNum / maxPerLine, remainder dropped). clipLine is
    /// the number of lines the clip spans, rounded up. count is how many data lines lie before the
    /// first cell line, and dataLine is the data count divided by maxPerLine, rounded up. mSave
    /// asks LateUpdate to clamp count after the data or the scroll state changed.
    /// </summary>
    private int itemLine;
    private int clipLine;
    private int count;
    private int dataLine;
    private bool mSave;
    /// <summary>
    /// Each of these array properties returns a new copy, so changing the array leaves the panel
    /// untouched.
    /// </summary>
    public object[] Datas
    {
        get
        {
            return datas.ToArray();
        }
    }

    public int[] selects
    {
        get
        {
            return mSelects.ToArray();
        }
    }

    public int[] greys
    {
        get
        {
            return mGreys.ToArray();
        }
    }

    public int[] disables
    {
        get
        {
            return mDisables.ToArray();
        }
    }

    public UIPanel panel
    {
        get
        {
            return mPanel;
        }
    }

    public UILoopGrid Grid
    {
        get
        {
            return mGrid;
        }
    }

    public UIPageTag pageTag
    {
        get
        {
            return mPageTag;
        }
    }

    /// <summary>
    /// Measures every widget under the panel relative to the panel, inactive ones included, and
    /// caches the result until mCalculatedBounds is cleared.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans, true);
            }
            return mBounds;
        }
    }

    /// <summary>
    /// True when the content width, plus the soft clip margin on both sides, is wider than the
    /// panel.
    /// </summary>
    public virtual bool shouldMoveHorizontally
    {
        get
        {
            float size = bounds.size.x;
            if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.x * 2f;
            return size > mPanel.width;
        }
    }

    public virtual bool shouldMoveVertically
    {
        get
        {
            float size = bounds.size.y;
            if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.y * 2f;
            return size > mPanel.height;
        }
    }

    /// <summary>
    /// Always true unless disableDragIfFits is set. Then it is true only when the content sticks
    /// out past the clip region along an axis whose scale is not zero; a clip size of zero is
    /// replaced by the screen size.
    /// </summary>
    protected virtual bool shouldMove
    {
        get
        {
            if (!disableDragIfFits) return true;
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            Vector4 clip = mPanel.finalClipRegion;
            Bounds b = bounds;
            float hx = (clip.z == 0f) ? Screen.width : clip.z * 0.5f;
            float hy = (clip.w == 0f) ? Screen.height : clip.w * 0.5f;
            if (!Mathf.Approximately(scale.x, 0f))
            {
                if (b.min.x < clip.x - hx) return true;
                if (b.max.x > clip.x + hx) return true;
            }
            if (!Mathf.Approximately(scale.y, 0f))
            {
                if (b.min.y < clip.y - hy) return true;
                if (b.max.y > clip.y + hy) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Grid that owns the cells; Awake finds it among the children when it is not assigned.
    /// </summary>
    [SerializeField]
    private UILoopGrid mGrid;
    /// <summary>
    /// Axis the panel scrolls along, set in Awake. It is the opposite of the grid arrangement:
    /// horizontal scrolling uses a Vertical grid, whose lines are columns.
    /// </summary>
    private UILoopGrid.Arrangement scrollDir = UILoopGrid.Arrangement.Vertical;

    //面板的初始坐标
    private Vector3 cachePos = Vector3.zero;
    /// <summary>
    /// Both start positions are captured in Awake. JumpTo offsets the panel from cachePos, while
    /// clearDatas and Load put the transform back at this value.
    /// </summary>
    private Vector3 cacheLocalTransformPos = Vector3.zero;

    [SerializeField]
    private UIPageTag mPageTag;

    /// <summary>
    /// Appended to the prefab folder path when LateUpdate loads the cell template.
    /// </summary>
    public string PrefabPath = "";

    //初始化时，是否需要preLodel物体
    private bool mIsInit = false;

    /// <summary>
    /// Set by the first moving Drag step of a gesture, which decides once whether the gesture is a
    /// page swipe; cleared on release.
    /// </summary>
    private bool firstDrag = false;
    /// <summary>
    /// False during a page swipe, so Drag builds momentum and records the swipe but leaves the
    /// content where it is.
    /// </summary>
    private bool moveNow = false;

    private Vector3 dragScale = Vector3.zero;

    /// <summary>
    /// Caches components and picks the scroll axis from scale. Unless disableDragIfFits is set, it
    /// forces the grid arrangement across that axis, then derives the line counts. Example: cellNum
    /// 12 with maxPerLine 3 gives itemLine 4, and a clip height of 450 with cellHeight 100 gives
    /// clipLine 5.
    /// </summary>
    void Awake()
    {
        mTrans = transform;
        mPanel = GetComponent<UIPanel>();
        // Turns off NGUI's culling of widgets outside the clip during drags.
        mPanel.cullWhileDragging = false;
        if (mGrid == null)
        {
            mGrid = gameObject.GetComponentInChildren<UILoopGrid>();
        }
        if (Mathf.Approximately(scale.x, 1f))
        {
            scale = Vector3.right;
            if (!disableDragIfFits)
            {
                mGrid.arrangement = UILoopGrid.Arrangement.Vertical;
            }
            scrollDir = UILoopGrid.Arrangement.Horizontal;
        }
        else if (Mathf.Approximately(scale.y, 1f))
        {
            scale = Vector3.up;
            if (!disableDragIfFits)
            {
                mGrid.arrangement = UILoopGrid.Arrangement.Horizontal;
            }
            scrollDir = UILoopGrid.Arrangement.Vertical;
        }
        else
        {
            //不支持
        }
        // Guards the division below and every index formula in the class, since they all divide by
        // maxPerLine.
        if(mGrid.maxPerLine <= 0){
            mGrid.maxPerLine = 1;
        }
        itemLine = mGrid.cellNum / mGrid.maxPerLine;
        if (scrollDir == UILoopGrid.Arrangement.Vertical)
        {
            // Rounded up, so a partly visible line counts: 450 / 100 gives 5.
            clipLine = Mathf.CeilToInt(mPanel.finalClipRegion.w / mGrid.cellHeight);
        }
        else
        {
            clipLine = Mathf.CeilToInt(mPanel.finalClipRegion.z / mGrid.cellWidth);
        }
        cachePos = mPanel.transform.localPosition;
        cacheLocalTransformPos = transform.localPosition;
    }

    private bool mPageSwap;

    //检查面板是否需要创建item
    private void Init()
    {
        // Runs once, from the first LateUpdate, before any cell is built. With a page tag it adds
        // a minimal widget to the grid, and it always gives the grid a UILoopBG and a trigger
        // BoxCollider over the cell area.
        mIsInit = true;
        GameObject go = mGrid.gameObject;
        if (mPageTag != null)
        {
            UIWidget w = NGUITools.AddChild<UIWidget>(go);
            w.width = w.minWidth; w.height = w.minHeight; w.depth = 0;
        }
        UILoopBG bg = go.AddComponent<UILoopBG>();
        BoxCollider bc = go.AddComponent<BoxCollider>();
        bc.isTrigger = true;
        // c1 is the number of full lines. With disableDragIfFits the box is centred on the cell
        // block and c1 cells long; otherwise it is twice that along the line axis. Example:
        // cellNum 12, maxPerLine 3 and cellWidth 100 give a 400 or 800 wide box on a Vertical
        // grid.
        int c1 = mGrid.cellNum / mGrid.maxPerLine;
        int c2 = mGrid.cellNum % mGrid.maxPerLine;
        if (mGrid.arrangement == UILoopGrid.Arrangement.Vertical)
        {
            if (disableDragIfFits)
            {
                bc.center = bc.center + new Vector3((mGrid.cellNum / mGrid.maxPerLine - 1) * mGrid.cellWidth * 0.5f,
                                                            (mGrid.maxPerLine - 1) * mGrid.cellHeight * 0.5f, 0f);
                bc.size = new Vector3(mGrid.cellWidth * c1, mGrid.cellHeight, 0);
            }
            else
            {
                bc.size = new Vector3(mGrid.cellWidth * c1 * 2f, mGrid.cellHeight, 0);
            }
        }
        else
        {
            if (disableDragIfFits)
            {
                bc.center = bc.center + new Vector3((mGrid.maxPerLine - 1) * mGrid.cellWidth * 0.5f,
                                                -(mGrid.cellNum / mGrid.maxPerLine - 1) * mGrid.cellHeight * 0.5f, 0f);
                bc.size = new Vector3(mGrid.cellWidth * mGrid.maxPerLine, mGrid.cellHeight * c1, 0f);
            }
            else
            {
                bc.size = new Vector3(mGrid.cellWidth * mGrid.maxPerLine, mGrid.cellHeight * c1 * 2f, 0f);
            }
        }
    }

    /// <summary>
    /// Restrict the scroll view's contents to be within the scroll view's bounds.
    /// </summary>
    public bool RestrictWithinBounds(bool instant)
    {
        // Uses the cached content bounds for both corners.
        return RestrictWithinBounds(instant, bounds.min, bounds.max, false);
    }

    /// <summary>
    /// Pins a single content point to the clip's start edge along the scroll axis through
    /// CalculateConstrainOffsetOne. It is never instant, so it springs when dragEffect allows.
    /// </summary>
    public bool RestrictWithinBounds(Vector2 max)
    {
        return RestrictWithinBounds(false, Vector2.zero, max, true);
    }

    /// <summary>
    /// Restrict the scroll view's contents to be within the scroll view's bounds.
    /// </summary>
    public bool RestrictWithinBounds(bool instant, Vector2 min, Vector2 max, bool onlyMax)
    {
        // Finds the shift that brings the content back inside the clip, either for both corners
        // through NGUI or for the single point when onlyMax is set.
        Vector3 constraint;
        if (!onlyMax)
        {
            constraint = mPanel.CalculateConstrainOffset(min, max);
        }
        else
        {
            constraint = CalculateConstrainOffsetOne(max);
        }

        // Gaps of one unit or less are ignored. A spring heads for the rounded target at strength
        // 13 and halves the momentum; otherwise the move is immediate but capped at 0.9 of a cell
        // by MoveRelative, and momentum stops. Example: a 250 unit gap with 100 wide cells moves
        // only 90 on an instant correction. Returns whether a correction started.
        if (constraint.magnitude > 1f)
        {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring)
            {
                Vector3 pos = mTrans.localPosition + constraint;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                SpringPanel.Begin(gameObject, pos, 13f);
                mMomentum *= 0.5f;
            }
            else
            {
                MoveRelative(constraint, true);
                mMomentum = Vector3.zero;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stops both sources of motion: coasting momentum and any SpringPanel started by a restrict or
    /// by Adjust.
    /// </summary>
    public void DisableSpring()
    {
        mMomentum = Vector3.zero;
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    /// <summary>
    /// Recomputes whether dragging is allowed, but only when a scroll bar is assigned and
    /// recalculateBounds is true; OnPanelChange calls it with true.
    /// </summary>
    public void UpdatePanelChange(bool recalculateBounds)
    {
        if (mPanel == null) return;
        if (horizontalScrollBar != null || verticalScrollBar != null)
        {
            if (recalculateBounds)
            {
                mShouldMove = shouldMove;
            }
        }
    }

    /// <summary>
    /// Immediately move by the specified amount.
    /// </summary>
    public void MoveRelative(Vector3 relative, bool limited = true)
    {
        // With limited set, each axis is clamped to 0.9 of a cell and rounded to whole units,
        // which keeps every step shorter than a cell; Loop recycles at most one line per call.
        // Example: cellWidth 100 and x 130.4 give 90.
        if (limited)
        {
            float movex = Mathf.Min(mGrid.cellWidth * 0.9f, relative.x);
            movex = Mathf.Max(-mGrid.cellWidth * 0.9f, movex);

            float movey = Mathf.Min(mGrid.cellHeight * 0.9f, relative.y);
            movey = Mathf.Max(-mGrid.cellHeight * 0.9f, movey);

            relative = new Vector3(Mathf.Round(movex), Mathf.Round(movey), Mathf.Round(relative.z));
        }
        mTrans.localPosition += relative;
        // Shifting the clip offset by the opposite amount keeps the clip region fixed on screen
        // while the content under it moves.
        Vector2 co = mPanel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        mPanel.clipOffset = co;
        // Setting the offset one unit away and back gives the panel a changed value even when the
        // net offset is the same as before; the same pair recurs wherever the clip offset is set.
        mPanel.clipOffset += Vector2.one; mPanel.clipOffset -= Vector2.one;
    }

    /// <summary>
    /// Immediately move the scroll view to the specified absolute position.
    /// </summary>
    public void MoveAbsolute(Vector3 absolute, bool limited = true)
    {
        // Turns a world space vector into a local displacement by transforming both its end point
        // and the origin, so the panel's rotation and scale are taken into account.
        Vector3 a = mTrans.InverseTransformPoint(absolute);
        Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b, limited);
    }

    /// <summary>
    /// Record the press event and stop all momentum.
    /// </summary>
    public void Press(bool pressed)
    {
        // A new press restarts smooth drag start tracking, even when the panel is disabled.
        if (smoothDragStart && pressed)
        {
            mDragStarted = false;
            mDragStartOffset = Vector2.zero;
        }
        if (enabled && NGUITools.GetActive(gameObject))
        {
            // A release by the touch that was dragging frees mDragID for the next gesture.
            if (!pressed && mDragID == UICamera.currentTouchID) mDragID = -10;
            // Bounds are measured again on every press and release. When the content cannot move,
            // the event is ignored and mPressed keeps its old value.
            mCalculatedBounds = false;
            mShouldMove = shouldMove;
            if (!mShouldMove) return;
            mPressed = pressed;

            if (pressed)
            {
                // Remove all momentum on press
                mMomentum = Vector3.zero;
                DisableSpring();

                // Remember the hit position
                mLastPos = UICamera.lastHit.point;

                // Create the plane to drag along
                mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);

                // Ensure that we're working with whole numbers, keeping the panel aligned to the pixels
                Vector2 co = mPanel.clipOffset;
                co.x = Mathf.Round(co.x); co.y = Mathf.Round(co.y);
                mPanel.clipOffset = co;
                mPanel.clipOffset -= Vector2.one; mPanel.clipOffset += Vector2.one;

                Vector3 v = mTrans.localPosition;
                v.x = Mathf.Round(v.x); v.y = Mathf.Round(v.y);
                mTrans.localPosition = v;
            }
            else
            {
                //检查是否需要自动滚动到最佳位置
                firstDrag = false;
                // On release the content is pulled back to a limit if needed, then onDragFinished
                // fires; the reset of firstDrag above lets the next gesture decide between page
                // swipe and scroll afresh.
                constrainToBound();
                if (onDragFinished != null) onDragFinished();
            }
        }
    }

    /// <summary>
    /// Local offset of the first step of a gesture judged to be a page swipe; in LateUpdate the
    /// sign of its x picks the page direction.
    /// </summary>
    Vector3 mPageSwapVec3 = Vector3.zero;
    private Vector3 offsetVec3 = Vector3.zero;
    /// <summary>
    /// Drag the object along the plane.
    /// </summary>
    public void Drag()
    {
        // Works only when the press found the content movable. Each call casts the touch onto the
        // plane made at press time, moves by the change since the previous call, and then lets
        // Loop recycle a line.
        if (enabled && NGUITools.GetActive(gameObject) && mShouldMove)
        {
            if (mDragID == -10) mDragID = UICamera.currentTouchID;
            // Tells NGUI to judge the later click by how far the touch travelled, so a drag that
            // ends on a cell is not taken as a click on it.
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            if (smoothDragStart && !mDragStarted)
            {
                mDragStarted = true;
                mDragStartOffset = UICamera.currentTouch.totalDelta;
            }

            Ray ray = smoothDragStart ? UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos - mDragStartOffset) : UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            float dist = 0f;

            if (mPlane.Raycast(ray, out dist))
            {
                Vector3 currentPos = ray.GetPoint(dist);
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                if (Mathf.Abs(offset.x) >= 0.0001f || Mathf.Abs(offset.y) >= 0.0001f)
                {
                    offset = mTrans.InverseTransformDirection(offset);
                    // Only the first moving step of a gesture decides. With a page tag, a step
                    // that is mostly sideways and longer than 0.04 starts a page swipe and the
                    // content stays put for the whole gesture; any other step scrolls.
                    if (firstDrag == false)
                    {
                        firstDrag = true;
                        if ((bool)mPageTag && Mathf.Abs(offset.x) > Mathf.Abs(offset.y) && Mathf.Abs(offset.x) > 0.04f)
                        {
                            mPageSwap = true;
                            moveNow = false;
                            mPageSwapVec3 = offset;
                        }
                        else
                        {
                            mPageSwap = false;
                            moveNow = true;
                            mPageSwapVec3 = Vector3.zero;
                        }
                    }

                    // Scaling by the unit scroll axis removes motion across it: an offset of (3,
                    // 5) on a horizontal panel becomes (3, 0).
                    offset.Scale(scale);

                    offset = mTrans.TransformDirection(offset);
                }
                DragDirection dir = DragDirection.None;
                // A step that is not clearly positive counts as Left or Down, a zero step
                // included.
                if (scrollDir == UILoopGrid.Arrangement.Horizontal)
                {
                    if (offset.x > 0.00001f)
                    {
                        dir = DragDirection.Right;
                    }
                    else
                    {
                        dir = DragDirection.Left;
                    }
                }
                else
                {
                    if (offset.y > 0.00001f)
                    {
                        dir = DragDirection.Up;
                    }
                    else
                    {
                        dir = DragDirection.Down;
                    }
                }
                // Adjust the momentum
                mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

                // Move the scroll view
                if (!iOSDragEmulation)
                {
                    // Without emulation the full step is applied, and only when the gesture is a
                    // scroll.
                    if (moveNow)
                    {
                        MoveAbsolute(offset, true);
                    }
                }
                else
                {
                    // Content already outside its limits takes half the step and loses half its
                    // momentum.
                    Vector3 constraint = mPanel.CalculateConstrainOffset(bounds.min, bounds.max);
                    if (constraint.magnitude > 0.001f)
                    {
                        if (moveNow)
                        {
                            MoveAbsolute(offset * 0.5f, true);
                        }
                        mMomentum *= 0.5f;
                    }
                    else
                    {
                        if (moveNow)
                        {
                            MoveAbsolute(offset, true);
                        }
                    }
                }

                //循环判断 
                Loop(dir);
            }
        }
    }

    /// <summary>
    /// Walks the cells in creation order and acts on the first hidden one that is the leading slot
    /// for the movement: slot 0 for Left or Up, the last slot for Right, and the first slot of the
    /// last line for Down. The walk ends at that cell whether or not a recycle happens, so at most
    /// one line moves per call.
    /// </summary>
    public void Loop(DragDirection direction)
    {
        for (int i = 0; i < items.Count; i++)
        {
            GameObject item = items[i];

            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(mTrans, item.transform, true);

            // Each visibility probe is pushed out by the spare room between the cell pitch and the
            // widget's own size, so a cell counts as hidden only when its whole slot is outside.
            // Example: cellHeight 100 and an 80 high widget extend both ends by 20.
            float size = scrollDir == UILoopGrid.Arrangement.Horizontal ? Mathf.Max(0f, mGrid.cellWidth - b.size.x) : Mathf.Max(0f, mGrid.cellHeight - b.size.y);
            bool visible = mPanel.IsVisible(mTrans.TransformPoint(b.min - (scrollDir == UILoopGrid.Arrangement.Horizontal ? new Vector3(size, 0) : new Vector3(0, size))))
                           || mPanel.IsVisible(mTrans.TransformPoint(b.max + (scrollDir == UILoopGrid.Arrangement.Horizontal ? new Vector3(size, 0) : new Vector3(0, size))));
            if (!visible)
            {
                int index = getItemIndex(item);
                if (scrollDir == UILoopGrid.Arrangement.Horizontal)
                {
                    if (direction == DragDirection.Left && index == 0)
                    {
                        if (count >= 0 && dataLine > itemLine && count <= dataLine - itemLine - 1)
                        {
                            Vector3 localPos;

                            //更新纯的item的坐标
                            foreach (GameObject go in items)
                            {
                                //这货求了null
                                if (go == item)
                                {
                                    continue;
                                }

                                localPos = go.transform.localPosition;
                                // Cells in the hidden cell's column move to the far end, itemLine
                                // - 1 columns on, and all others move one column back. Example
                                // with cellWidth 100 and itemLine 5: x 0 goes to 400, and x 100 to
                                // 400 go to 0 to 300. Local positions stay in the same range, so
                                // getItemIndex keeps giving valid slots.
                                if (Mathf.RoundToInt(go.transform.localPosition.x) == Mathf.RoundToInt(item.transform.localPosition.x))
                                {
                                    go.transform.localPosition = new Vector3(localPos.x + mGrid.cellWidth * (itemLine - 1) * 1f, localPos.y, localPos.z);
                                }
                                else
                                {
                                    go.transform.localPosition = new Vector3(localPos.x - mGrid.cellWidth * 1f, localPos.y, localPos.z);
                                }

                                //只有一行，是不用更新的。目前只支持二维平面滑动
                                if (mGrid.maxPerLine > 1)
                                {
                                    addUpdateItem(go);
                                }
                            }

                            //这货求了Null
                            localPos = item.transform.localPosition;
                            item.transform.localPosition = new Vector3(localPos.x + mGrid.cellWidth * (itemLine - 1) * 1f, localPos.y, localPos.z);

                            addUpdateItem(item);

                            localPos = mGrid.transform.localPosition;
                            // Moving the grid one column forward cancels the one column shift of
                            // the other cells on screen, and places the recycled column one column
                            // past the previous last one.
                            mGrid.transform.localPosition = new Vector3(localPos.x + mGrid.cellWidth * 1f, localPos.y, localPos.z);

                            // count grows by one, so every slot now maps one line further into the
                            // data.
                            updatePanel(DragDirection.Left);
                        }
                        break;
                    }
                    else if (direction == DragDirection.Right && index == itemLine * mGrid.maxPerLine - 1)
                    {
                        // Recycling backward needs a line before the first cell line: count above
                        // zero and at most dataLine - itemLine.
                        if (count > 0 && count <= dataLine - itemLine)
                        {
                            Vector3 localPos;

                            foreach (GameObject go in items)
                            {
                                if (go == item)
                                {
                                    continue;
                                }

                                localPos = go.transform.localPosition;
                                if (Mathf.RoundToInt(go.transform.localPosition.x) == Mathf.RoundToInt(item.transform.localPosition.x))
                                {
                                    go.transform.localPosition = new Vector3(localPos.x - mGrid.cellWidth * (itemLine - 1) * 1f, localPos.y, localPos.z);
                                }
                                else
                                {
                                    go.transform.localPosition = new Vector3(localPos.x + mGrid.cellWidth * 1f, localPos.y, localPos.z);
                                }

                                if (mGrid.maxPerLine > 1)
                                {
                                    addUpdateItem(go);
                                }
                            }

                            localPos = item.transform.localPosition;
                            item.transform.localPosition = new Vector3(localPos.x - mGrid.cellWidth * (itemLine - 1) * 1f, localPos.y, localPos.z);


                            addUpdateItem(item);

                            localPos = mGrid.transform.localPosition;
                            // Mirror of the Left case: the last column wraps to the front, and
                            // count drops by one.
                            mGrid.transform.localPosition = new Vector3(localPos.x - mGrid.cellWidth * 1f, localPos.y, localPos.z);

                            updatePanel(DragDirection.Right);
                        }
                        break;
                    }
                }
                else
                {
                    // Same scheme along y for vertical lists. Moving Up sends the top row below
                    // the last row while the grid moves down one row; Down does the reverse.
                    if (direction == DragDirection.Up && index == 0)
                    {
                        if (count >= 0 && dataLine > itemLine && count <= dataLine - itemLine - 1)
                        {
                            Vector3 localPos;

                            //更新纯的item的坐标
                            foreach (GameObject go in items)
                            {
                                //这货求了null
                                if (go == item)
                                {
                                    continue;
                                }

                                localPos = go.transform.localPosition;
                                if (Mathf.RoundToInt(go.transform.localPosition.y) == Mathf.RoundToInt(item.transform.localPosition.y))
                                {
                                    go.transform.localPosition = new Vector3(localPos.x, localPos.y - mGrid.cellHeight * (itemLine - 1) * 1f, localPos.z);
                                }
                                else
                                {
                                    go.transform.localPosition = new Vector3(localPos.x, localPos.y + mGrid.cellHeight * 1f, localPos.z);
                                }

                                //只有一行，是不用更新的。目前只支持二维平面滑动
                                if (mGrid.maxPerLine > 1)
                                {
                                    addUpdateItem(go);
                                }
                            }

                            //这货求了Null
                            localPos = item.transform.localPosition;
                            item.transform.localPosition = new Vector3(localPos.x, localPos.y - mGrid.cellHeight * (itemLine - 1) * 1f, localPos.z);

                            addUpdateItem(item);

                            localPos = mGrid.transform.localPosition;
                            mGrid.transform.localPosition = new Vector3(localPos.x, localPos.y - mGrid.cellHeight * 1f, localPos.z);

                            updatePanel(DragDirection.Up);
                        }
                        break;
                    }
                    else if (direction == DragDirection.Down && (itemLine - 1) * mGrid.maxPerLine == index)
                    {
                        if (count > 0 && count <= dataLine - itemLine)
                        {
                            Vector3 localPos;

                            foreach (GameObject go in items)
                            {
                                if (go == item)
                                {
                                    continue;
                                }

                                localPos = go.transform.localPosition;
                                if (Mathf.RoundToInt(go.transform.localPosition.y) == Mathf.RoundToInt(item.transform.localPosition.y))
                                {
                                    go.transform.localPosition = new Vector3(localPos.x, localPos.y + mGrid.cellHeight * (itemLine - 1) * 1f, localPos.z);
                                }
                                else
                                {
                                    go.transform.localPosition = new Vector3(localPos.x, localPos.y - mGrid.cellHeight * 1f, localPos.z);
                                }

                                if (mGrid.maxPerLine > 1)
                                {
                                    addUpdateItem(go);
                                }
                            }

                            localPos = item.transform.localPosition;
                            item.transform.localPosition = new Vector3(localPos.x, localPos.y + mGrid.cellHeight * (itemLine - 1) * 1f, localPos.z);

                            addUpdateItem(item);

                            localPos = mGrid.transform.localPosition;
                            mGrid.transform.localPosition = new Vector3(localPos.x, localPos.y + mGrid.cellHeight * 1f, localPos.z);

                            updatePanel(DragDirection.Down);
                        }
                        break;
                    }
                }
            }
        }
    }

    private void updateGrid(DragDirection dir, Vector3 vec)
    {
        updatePanel(dir);
        this.mGrid.transform.localPosition = vec;
    }

    /// <summary>
    /// Content moving Up or Left brings later data into view, so count rises; Down or Right lowers
    /// it, and None leaves it unchanged.
    /// </summary>
    private void updatePanel(DragDirection dir)
    {
        switch (dir)
        {
            case DragDirection.Up: count++; break;
            case DragDirection.Down: count--; break;
            case DragDirection.Left: count++; break;
            case DragDirection.Right: count--; break;
        }
    }

    /// <summary>
    /// Queues a cell for the next LateUpdate refresh. A cell already queued is not added again, so
    /// several changes in one frame cost one refresh.
    /// </summary>
    private void addUpdateItem(GameObject item)
    {
        if (ShouldUpdateItems.IndexOf(item) < 0)
        {
            ShouldUpdateItems.Add(item);
        }
    }

    /// <summary>
    /// 当需要更新全体item时，就运行这里
    /// </summary>
    private void addUpdateItem()
    {
        // Queues every cell; used after any change that can shift data under all slots.
        foreach (GameObject item in items)
        {
            addUpdateItem(item);
        }
    }

    /// <summary>
    /// 用来更新item
    /// </summary>
    public void updateScrollListItems()
    {
        // Refreshes every cell at once instead of waiting for LateUpdate.
        if (items != null && items.Count > 0)
        {
            foreach (GameObject item in items)
            {
                updateSingleItem(item);
            }
        }
    }

    /// <summary>
    /// Reads the first contents component under the cell, inactive ones included, so every cell
    /// prefab needs one. A cell whose slot maps past the end of the data, or to a null entry, is
    /// deactivated and gets no onContentUpdate.
    /// </summary>
    private void updateSingleItem(GameObject go)
    {
        UILoopDraggablePanelContents comp = go.GetComponentsInChildren<UILoopDraggablePanelContents>(true)[0];
        object obj = getData(go);
        if (obj != null)
        {
            NGUITools.SetActive(go, true);
            comp.state = GetCellState(go);
            if (onContentUpdate != null) onContentUpdate(this, go);
        }
        else
        {
            NGUITools.SetActive(go, false);
        }
    }

    /// <summary>
    /// Returns every visible cell to Normal except disabled ones, greyed cells included, before
    /// single selection picks a new index.
    /// </summary>
    private void resetSelectItems()
    {
        if (items != null && items.Count > 0)
        {
            foreach (GameObject item in items)
            {
                resetSelectItems(item);
            }
        }
    }

    private void resetSelectItems(GameObject go)
    {
        UILoopDraggablePanelContents comp = go.GetComponentsInChildren<UILoopDraggablePanelContents>(true)[0];
        if (comp.state != UILoopDraggablePanelContents.State.Disabled)
        {
            comp.state = UILoopDraggablePanelContents.State.Normal;
        }
    }

    /// <summary>
    /// Keeps greys in step with the selection cap. At or over the cap, every unselected data index
    /// is greyed; under it, every grey is lifted. Example: cap 2, five entries and selections 0 and
    /// 3 grey 1, 2 and 4. The result is true when greys were lifted, or at the cap whenever some
    /// unselected index exists, even one that was already grey.
    /// </summary>
    private bool checkSelectItems()
    {
        bool ret = false;
        if (maxSelectNum != 0 && mSelects.Count >= maxSelectNum)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if (mSelects.IndexOf(i) < 0)
                {
                    setGreyed(i);
                    ret = true;
                }
            }
        }
        else
        {
            // Walking backward lets removeGreyed delete entries from mGreys while the loop is
            // still reading it.
            for (int i = mGreys.Count - 1; i >= 0; i--)
            {
                ret = removeGreyed(mGreys[i]) || ret;
            }
        }
        return ret;
    }

    /// <summary>
    /// Sets the cell's state from the lists, and queues a full refresh when updateOnStateChange is
    /// on. It then replays the cell's onClick listeners, so click handlers also see the change, and
    /// raises onContentSelected when asked.
    /// </summary>
    private void updateSelectItems(GameObject go, bool isSelected, bool contentSelected)
    {
        if (items != null && items.Count > 0)
        {
            UILoopDraggablePanelContents comp = go.GetComponentsInChildren<UILoopDraggablePanelContents>(true)[0];
            comp.state = GetCellState(go);
            if (updateOnStateChange && onContentUpdate != null)
            {
                addUpdateItem(go);
            }
            if (UIEventListener.Get(go).onClick != null)
            {
                UIEventListener.Get(go).onClick(go);
            }
            if (contentSelected && onContentSelected != null)
            {
                onContentSelected(this, go, isSelected);
            }

        }
    }

    /// <summary>
    /// Only a cell showing dataIndex right now is updated. For an index off screen only the lists
    /// change, and its cell takes the state when it is next refreshed.
    /// </summary>
    private void updateSelectItems(int dataIndex, bool isSelected, bool contentSelected)
    {
        if (items != null && items.Count > 0)
        {
            foreach (GameObject go in items)
            {
                if (getDataIndex(go) == dataIndex)
                {
                    updateSelectItems(go, isSelected, contentSelected);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Like updateSelectItems for the grey state, but it reads the component on the cell root only
    /// and replays no click.
    /// </summary>
    private void updateGreyedItems(int dataIndex, bool isGreyed)
    {
        if (items != null && items.Count > 0)
        {
            foreach (GameObject go in items)
            {
                if (getDataIndex(go) == dataIndex)
                {
                    UILoopDraggablePanelContents comp = go.GetComponent<UILoopDraggablePanelContents>();
                    comp.state = isGreyed ? UILoopDraggablePanelContents.State.Greyed : UILoopDraggablePanelContents.State.Normal;
                    if (updateOnStateChange && onContentUpdate != null)
                    {
                        addUpdateItem(go);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same as updateGreyedItems for the disabled state; lifting it sets Normal, which is why
    /// removeDisabled restores a grey afterwards.
    /// </summary>
    private void updateDisabledItems(int dataIndex, bool isDisabled)
    {
        if (items != null && items.Count > 0)
        {
            foreach (GameObject go in items)
            {
                if (getDataIndex(go) == dataIndex)
                {
                    UILoopDraggablePanelContents comp = go.GetComponent<UILoopDraggablePanelContents>();
                    comp.state = isDisabled ? UILoopDraggablePanelContents.State.Disabled : UILoopDraggablePanelContents.State.Normal;
                    if (updateOnStateChange && onContentUpdate != null)
                    {
                        addUpdateItem(go);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows a scroll bar fully when showScrollBars is Always or the content overflows that axis,
    /// and hides it otherwise.
    /// </summary>
    void InitBars()
    {
        if (horizontalScrollBar != null)
        {
            horizontalScrollBar.alpha = ((showScrollBars == ShowCondition.Always) || shouldMoveHorizontally) ? 1f : 0f;
        }
        if (verticalScrollBar != null)
        {
            verticalScrollBar.alpha = ((showScrollBars == ShowCondition.Always) || shouldMoveVertically) ? 1f : 0f;
        }
    }

    /// <summary>
    /// Derives a cell's slot from its local position in whole cells, with rows counted downward.
    /// Horizontal grids number row by row, Vertical grids column by column. Example: maxPerLine 3
    /// and a Horizontal cell at (200, -100) with 100 unit cells give 2 + 1 * 3 = 5. Objects that
    /// are not cells give -1.
    /// </summary>
    public int getItemIndex(GameObject go)
    {
        if (items.IndexOf(go) >= 0)
        {
            if (mGrid.arrangement == UILoopGrid.Arrangement.Horizontal)
            {
                return Mathf.RoundToInt(go.transform.localPosition.x / Mathf.RoundToInt(mGrid.cellWidth)) + Mathf.Abs(Mathf.RoundToInt(go.transform.localPosition.y / Mathf.RoundToInt(mGrid.cellHeight)) * (mGrid.maxPerLine));
            }
            else
            {
                return Mathf.RoundToInt(go.transform.localPosition.x / Mathf.RoundToInt(mGrid.cellWidth)) * mGrid.maxPerLine + Mathf.Abs(Mathf.RoundToInt(go.transform.localPosition.y / Mathf.RoundToInt(mGrid.cellHeight)))
;
            }
        }
        return -1;
    }

    /// <summary>   
    /// 得到物体列表
    /// </summary>   
    public List<GameObject> getItemList()
    {
        return items;
    }

    /// <summary>
    /// Reverse of getItemIndex: splits a slot into column and row and returns the cell found at
    /// that grid position, or null. Example: slot 5, maxPerLine 3 on a Horizontal grid gives column
    /// 2, row 1.
    /// </summary>
    public GameObject getItem(int index)
    {
        int targetX;
        int targetY;
        if (mGrid.arrangement == UILoopGrid.Arrangement.Horizontal)
        {
            targetX = index % mGrid.maxPerLine;
            targetY = Mathf.FloorToInt(((float)index * 1f / mGrid.maxPerLine) * 1f);
        }
        else
        {
            targetX = Mathf.FloorToInt(((float)index * 1f / mGrid.maxPerLine) * 1f);
            targetY = index % mGrid.maxPerLine;
        }

        int v;

        foreach (GameObject go in items)
        {
            if (mGrid.arrangement == UILoopGrid.Arrangement.Horizontal)
            {
                Vector3 localPos = go.transform.localPosition;
                v = Mathf.RoundToInt(localPos.x / Mathf.RoundToInt(mGrid.cellWidth));
                if (v == targetX)
                {
                    localPos = go.transform.localPosition;
                    v = Mathf.Abs(Mathf.RoundToInt(localPos.y / Mathf.RoundToInt(mGrid.cellHeight)));
                    if (v == targetY)
                    {
                        return go;
                    }
                }
            }
            else
            {
                v = Mathf.RoundToInt(go.transform.localPosition.x / Mathf.RoundToInt(mGrid.cellWidth));
                if (v == targetX)
                {
                    v = Mathf.Abs(Mathf.RoundToInt(go.transform.localPosition.y / Mathf.RoundToInt(mGrid.cellHeight)));
                    if (v == targetY)
                    {
                        return go;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the first entry equal to obj, or -1 when it is absent; duplicate data always resolves
    /// to its first position.
    /// </summary>
    public int getDataIndex(object obj)
    {
        return datas.IndexOf(obj);
    }

    /// <summary>
    /// Slot plus the data lines scrolled past. Example: count 4, maxPerLine 3 and slot 5 give 17.
    /// </summary>
    public int getDataIndex(GameObject go)
    {
        int index = getItemIndex(go);
        if (index >= 0)
        {
            return count * mGrid.maxPerLine + index;
        }
        return index;
    }

    /// <summary>
    /// Returns null for any index outside the list instead of throwing.
    /// </summary>
    public object getData(int index)
    {
        if (datas != null && datas.Count > 0 && datas.Count > index && index >= 0)
        {
            return datas[index];
        }
        return null;
    }

    public object getData(GameObject go)
    {
        int index = getDataIndex(go);
        if (index >= 0 && index < datas.Count)
        {
            return getData(index);
        }
        return null;
    }

    /// <summary>
    /// Indices are applied one at a time to the shrinking list, so removeData(1, 2) on [a, b, c, d]
    /// removes b and then d. For each removal, tracked indices above it move down by one and an
    /// exact match is dropped. Out of range indices are skipped.
    /// </summary>
    public void removeData(params int[] indexs)
    {
        bool isRemove = false;
        foreach (int index in indexs)
        {
            if (datas != null && datas.Count > index && index >= 0 && datas.Count > 0)
            {
                // Backward walks let RemoveAt run while the loop is still reading the list.
                for (int i = mSelects.Count - 1; i >= 0; i--)
                {
                    if (mSelects[i] > index)
                    {
                        mSelects[i] = mSelects[i] - 1;
                    }
                    else if (mSelects[i] == index)
                    {
                        mSelects.RemoveAt(i);
                    }
                }
                for (int i = mGreys.Count - 1; i >= 0; i--)
                {
                    if (mGreys[i] > index)
                    {
                        mGreys[i] = mGreys[i] - 1;
                    }
                    else if (mGreys[i] == index)
                    {
                        mGreys.RemoveAt(i);
                    }
                }
                for (int i = mDisables.Count - 1; i >= 0; i--)
                {
                    if (mDisables[i] > index)
                    {
                        mDisables[i] = mDisables[i] - 1;
                    }
                    else if (mDisables[i] == index)
                    {
                        mDisables.RemoveAt(i);
                    }
                }
                datas.RemoveAt(index);
                isRemove = true;
            }
        }
        //删除数据之后
        if (isRemove)
        {
            //更新dataLine
            if (datas.Count % mGrid.maxPerLine == 0)
            {
                // Both branches give the count divided by maxPerLine, rounded up; for example, 7
                // entries in lines of 3 give 3. mSave makes LateUpdate pull count back if the list
                // now ends before the current scroll position.
                dataLine = Mathf.RoundToInt(datas.Count * 1f / mGrid.maxPerLine * 1f);
                mSave = true;
            }
            else
            {
                dataLine = Mathf.CeilToInt(datas.Count * 1f / mGrid.maxPerLine * 1f);
                mSave = true;
            }
            addUpdateItem();
        }
    }

    public void removeData(params GameObject[] items)
    {
        foreach (GameObject go in items)
        {
            removeData(getDataIndex(go));
        }
    }

    /// <summary>
    /// Entries that are not found give -1, which the index overload skips.
    /// </summary>
    public void removeData(params object[] datas)
    {
        foreach (object obj in datas)
        {
            removeData(getDataIndex(obj));
        }
    }

    /// <summary>
    /// Replaces the entry in place and queues the cell showing it, if any. The cell slot is index -
    /// count * maxPerLine; for example, index 14 with count 4 and lines of 3 is slot 2. An entry
    /// off screen waits until a cell scrolls onto it.
    /// </summary>
    public void setData(object data, int index)
    {
        if (index >= 0 && index < datas.Count)
        {
            datas[index] = data;
            //新数据刷新，需要立即刷新这一个item
            GameObject item = getItem(index - count * mGrid.maxPerLine);
            if (item != null)
            {
                addUpdateItem(item);
            }
        }
    }

    public void setData(object newData, object oldData)
    {
        int index = getDataIndex(oldData);
        setData(newData, index);
    }
    /// <summary>
    /// Goes through the cell's current data and then through the first equal entry in the list.
    /// </summary>
    public void setData(object newData, GameObject item)
    {
        setData(newData, getData(item));
    }

    public void addData(object obj)
    {
        addData(obj, datas.Count, false);
    }

    public void addData(object obj, bool disabled)
    {
        addData(obj, datas.Count, disabled);
    }

    public void addData(object obj, int index)
    {
        addData(obj, index, false);
    }

    /// <summary>
    /// Inserts at any index from 0 to the count, where the count appends. Tracked indices at or
    /// after the insert point first move up by one, so states stay on the same entries: selects {2,
    /// 5} with an insert at 3 become {2, 6}. Every cell is queued, since the insert can shift data
    /// under all slots.
    /// </summary>
    public void addData(object obj, int index, bool disabled)
    {
        if (datas != null && index >= 0 && datas.Count >= index)
        {
            //插入数据后修正已有的index
            for (int i = 0; i < mSelects.Count; i++)
            {
                if (mSelects[i] >= index)
                {
                    mSelects[i] = mSelects[i] + 1;
                }
            }
            for (int i = 0; i < mGreys.Count; i++)
            {
                if (mGreys[i] >= index)
                {
                    mGreys[i] = mGreys[i] + 1;
                }
            }
            for (int i = 0; i < mDisables.Count; i++)
            {
                if (mDisables[i] >= index)
                {
                    mDisables[i] = mDisables[i] + 1;
                }
            }
            datas.Insert(index, obj);
            if (disabled) setDisabled(index);
            //更新dataLine
            if (datas.Count % mGrid.maxPerLine == 0)
            {
                dataLine = Mathf.RoundToInt(datas.Count * 1f / mGrid.maxPerLine * 1f);
            }
            else
            {
                dataLine = Mathf.CeilToInt(datas.Count * 1f / mGrid.maxPerLine * 1f);
            }
            addUpdateItem();
        }
    }

    /// <summary>
    /// Selects and raises onContentSelected for the affected cell.
    /// </summary>
    public void setSelected(params int[] indexs)
    {
        setSelected(true, indexs);
    }

    /// <summary>
    /// Expects at least one index, since the first one is read for deferral. Before Init, the first
    /// valid index is stored for LateUpdate while the selection itself is still recorded now.
    /// Greyed and out of range indices are skipped.
    /// </summary>
    public void setSelected(bool onContentSelected, params int[] indexs)
    {
        if (!mIsInit && indexs[0] >= 0 && indexs[0] < datas.Count)
        {
            //item还没初始化是不能广播的
            LateSelected = true;
            ShouldSelectedIndex = indexs[0];
            ShouldSendSelected = onContentSelected;
        }
        bool moved = false;
        foreach (int index in indexs)
        {
            if (mGreys.IndexOf(index) >= 0)
            {
                continue;
            }
            if (index >= 0 && index < datas.Count)
            {
                if (mSelects.IndexOf(index) < 0)
                {
                    // Single selection replaces the whole selection, scrolls to the index, updates
                    // greys and its cell, and then ignores the remaining indices.
                    if (isSingleSelection)
                    {
                        mSelects.Clear();
                        resetSelectItems();
                        mSelects.Add(index);
                        gotoData(index);
                        checkSelectItems();
                        updateSelectItems(index, true, onContentSelected);
                        break;
                    }
                    else
                    {
                        // Multiple selection adds each index while under the cap, and scrolls only
                        // to the first one added.
                        if (maxSelectNum == 0 || mSelects.Count < maxSelectNum)
                        {
                            mSelects.Add(index);
                            if (!moved)
                            {
                                gotoData(index);
                                moved = true;
                            }
                            checkSelectItems();
                            updateSelectItems(index, true, onContentSelected);
                        }
                    }
                }
                //只有开启了LateSelected 状态时 才起作用
                else if (LateSelected == true)
                {
                    // An index that is already selected does nothing unless a deferred selection
                    // is being replayed. In that case the cell now showing it gets its click
                    // replayed, and onContentSelected when the stored flag allows.
                    foreach (GameObject go in items)
                    {
                        if (getDataIndex(go) == index)
                        {
                            if (UIEventListener.Get(go).onClick != null)
                            {
                                UIEventListener.Get(go).onClick(go);
                            }
                            if (this.onContentSelected != null && ShouldSendSelected)
                            {
                                this.onContentSelected(this, go, GetCellState(go) == UILoopDraggablePanelContents.State.Selected);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    public void setSelected(bool onContentSelected, params object[] objs)
    {
        foreach (object d in objs)
        {
            setSelected(onContentSelected, getDataIndex(d));
        }
    }

    public void setSelected(params object[] objs)
    {
        foreach (object d in objs)
        {
            setSelected(getDataIndex(d));
        }
    }

    /// <summary>
    /// Greying deselects first, so an index is never both greyed and selected. From
    /// checkSelectItems the index is always unselected, so removeSelected finds nothing and does
    /// not call back into checkSelectItems.
    /// </summary>
    private void setGreyed(params int[] indexs)
    {
        foreach (int index in indexs)
        {
            if (index >= 0 && index < datas.Count)
            {
                if (mGreys.IndexOf(index) < 0)
                {
                    removeSelected(index);
                    mGreys.Add(index);
                    updateGreyedItems(index, true);
                }
            }
        }
    }

    private void setGreyed(params GameObject[] gos)
    {
        foreach (GameObject go in gos)
        {
            setGreyed(getDataIndex(go));
        }
    }

    private void setGreyed(params object[] objs)
    {
        foreach (object d in objs)
        {
            setGreyed(getDataIndex(d));
        }
    }

    /// <summary>
    /// Disabling leaves the selection lists alone; GetCellState still reports Disabled first.
    /// </summary>
    public void setDisabled(params int[] indexs)
    {
        foreach (int index in indexs)
        {
            if (index >= 0 && index < datas.Count)
            {
                if (mDisables.IndexOf(index) < 0)
                {
                    mDisables.Add(index);
                    updateDisabledItems(index, true);
                }
            }
        }
    }

    public void setDisabled(params GameObject[] gos)
    {
        foreach (GameObject go in gos)
        {
            setDisabled(getDataIndex(go));
        }
    }

    public void setDisabled(params object[] objs)
    {
        foreach (object d in objs)
        {
            setDisabled(getDataIndex(d));
        }
    }

    public bool removeSelected(params int[] indexs)
    {
        return removeSelected(true, indexs);
    }

    /// <summary>
    /// Deselects each index that was selected, recomputes greys and updates its cell with
    /// isSelected false. The panel is refreshed once at the end if greys changed. Returns whether
    /// anything was deselected.
    /// </summary>
    public bool removeSelected(bool contentSelected, params int[] indexs)
    {
        bool ret = false;
        bool cs = false;
        foreach (int index in indexs)
        {
            if (mSelects.Remove(index))
            {
                cs = checkSelectItems()||cs;
                updateSelectItems(index, false, contentSelected);
                ret = true;
            }
        }
        if(cs){
            mPanel.Refresh();
        }
        return ret;
    }

    public bool removeSelected(object data)
    {
        return removeSelected(getDataIndex(data));
    }

    /// <summary>
    /// Returns whether any grey was lifted; checkSelectItems uses this to report a change.
    /// </summary>
    private bool removeGreyed(params int[] indexs)
    {
        bool ret = false;
        foreach (int index in indexs)
        {
            if (mGreys.Remove(index))
            {
                updateGreyedItems(index, false);
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Lifting a disable sets the cell to Normal, so an index that is still greyed gets the grey
    /// put back on its cell.
    /// </summary>
    public bool removeDisabled(params int[] indexs)
    {
        bool ret = false;
        foreach (int index in indexs)
        {
            if (mDisables.Remove(index))
            {
                updateDisabledItems(index, false);
                if (mGreys.IndexOf(index) >= 0)
                {
                    updateGreyedItems(index, true);
                }
                ret = true;
            }
        }
        return ret;
    }

    //广播 content  的onclick事件
    public int addOrRemoveSelect(GameObject go)
    {
        // Click handling for a cell. Returns 1 when the index became selected, 0 when the click
        // was ignored (greyed or disabled) or hit the only selected index, and -1 when it
        // deselected or the cap blocked it.
        int index = getDataIndex(go);
        if (mGreys.IndexOf(index) >= 0)
        {
            return 0;
        }

        if (mDisables.IndexOf(index) >= 0)
        {
            return 0;
        }

        // With selectedCanBeNone a click toggles: a selected index is removed, and an unselected
        // one is added if the cap allows.
        if (selectedCanBeNone)
        {
            if (isSingleSelection)
            {
                if (!removeSelected(index))
                {
                    setSelected(index);
                    return 1;
                }
            }
            else
            {
                if (!removeSelected(index))
                {
                    if (maxSelectNum == 0 || mSelects.Count < maxSelectNum)
                    {
                        setSelected(index);
                        return 1;
                    }
                }
            }
            return -1;
        }

        // Clicking the one selected index keeps it selected, scrolls to it and replays its update
        // with notification.
        if (selects.Length == 1 && isSelected(index))
        {
            gotoData(index);
            updateSelectItems(go, true, true);
            return 0;
        }
        // removeSelected both tests and acts here: a selected index among several is deselected
        // and the result is -1, while an unselected one is added.
        if (selects.Length == 0 || (selects.Length >= 1 && !removeSelected(index)))
        {
            if (isSingleSelection)
            {
                setSelected(index);
                return 1;
            }
            else
            {
                if (maxSelectNum == 0 || mSelects.Count < maxSelectNum)
                {
                    setSelected(index);
                    return 1;
                }
            }
        }
        return -1;
    }

    public bool isSelected(int index)
    {
        if (index >= 0 && index < datas.Count)
        {
            return mSelects.IndexOf(index) >= 0;
        }
        return false;
    }

    public bool isSelected(object data)
    {
        return isSelected(getDataIndex(data));
    }

    public bool isSelected(GameObject go)
    {
        return isSelected(getDataIndex(go));
    }

    public bool isGreyed(int index)
    {
        if (index >= 0 && index < datas.Count)
        {
            return mGreys.IndexOf(index) >= 0;
        }
        return false;
    }

    public bool isGreyed(object data)
    {
        return isGreyed(getDataIndex(data));
    }

    public bool isGreyed(GameObject go)
    {
        return isGreyed(getDataIndex(go));
    }

    public bool isDisabled(int index)
    {
        if (index >= 0 && index < datas.Count)
        {
            return mDisables.IndexOf(index) >= 0;
        }
        return false;
    }

    public bool isDisabled(object data)
    {
        return isDisabled(getDataIndex(data));
    }

    public bool isDisabled(GameObject go)
    {
        return isDisabled(getDataIndex(go));
    }

    /// <summary>
    /// Priority is Disabled, then Selected, then Greyed; out of range indices are Normal.
    /// </summary>
    public UILoopDraggablePanelContents.State GetCellState(int index)
    {
        if (isDisabled(index))
        {
            return UILoopDraggablePanelContents.State.Disabled;
        }
        if (isSelected(index))
        {
            return UILoopDraggablePanelContents.State.Selected;
        }
        if (isGreyed(index))
        {
            return UILoopDraggablePanelContents.State.Greyed;
        }
        return UILoopDraggablePanelContents.State.Normal;
    }

    public UILoopDraggablePanelContents.State GetCellState(GameObject go)
    {
        return GetCellState(getDataIndex(go));
    }

    public void gotoData(object data)
    {
        int index = getDataIndex(data);
        gotoData(index);
    }

    /// <summary>
    /// 按照内容添加的顺序跳转 （一行多个看作是为一个index）
    /// </summary>
    /// <param name="index"></param>
    public void gotoData(int index)
    {
        // Does nothing while disableDragIfFits is set or a touch is held. Out of range indices are
        // clamped to the ends, so gotoData(datas.Count) goes to the last entry; an empty list does
        // nothing.
        if (disableDragIfFits)
        {
            return;
        }
        if (mPressed)
        {
            return;
        }
        if (index < 0 || index >= datas.Count)
        {
            if (datas.Count > 0)
            {
                index = Mathf.Min(datas.Count - 1, Mathf.Max(0, index));
            }
            else
            {
                return;
            }
        }
        //第一次时以及items并没有依照数据创建完成
        if (!mIsInit || items.Count < mGrid.cellNum)
        {
            // Before all cells exist, the jump happens now and the index is kept, so LateUpdate
            // can try again once the cells are built.
            ShouldGotoIndex = index;
            LateGoto = true;
            JumpTo(index);
            return;
        }
        // A target already on a cell is brought into view with a spring; otherwise the panel jumps
        // and every cell is refreshed for its new data.
        if (Adjust(index))
        {
            return;
        }
        JumpTo(index);
        addUpdateItem();
    }

    /// <summary>
    /// Returns true when some cell shows the index, even if it is fully visible and no spring
    /// starts. pointPos gives the shift that brings its far edge, or else its near edge, inside the
    /// clip.
    /// </summary>
    private bool Adjust(int index)
    {
        foreach (GameObject go in items)
        {
            if (getDataIndex(go) == index)
            {
                Vector3 constraint = pointPos(go.transform);
                if (constraint.magnitude > 0.001f)
                {
                    Vector3 pos = mTrans.localPosition + constraint;
                    pos.x = Mathf.Round(pos.x);
                    pos.y = Mathf.Round(pos.y);
                    SpringPanel.Begin(mPanel.cachedGameObject, pos, 13f);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 不适用拖动 直接跳转
    /// </summary>
    /// <param name="index"></param>
    private void JumpTo(int index)
    {
        int c;
        if(index%mGrid.maxPerLine==0){
            c = Mathf.RoundToInt(((float)index * 1f / mGrid.maxPerLine) * 1f);
        }else{
            c = Mathf.FloorToInt(((float)index * 1f / mGrid.maxPerLine) * 1f);
        }
        DisableSpring();

        if (scrollDir == UILoopGrid.Arrangement.Vertical)
        {
            float cliprestPos = 0f;
            int realRealCount = 0;
            if (c > dataLine - itemLine)
            {
                //是否够一屏的数据在显示
                if (dataLine > itemLine)
                {
                    //之前的面板高度没有到底，如果没有底部会有间隙
                    if (clipLine >= itemLine || c != dataLine + 1 - itemLine)
                    {
                        cliprestPos = mPanel.finalClipRegion.w - clipLine * 1f * mGrid.cellHeight;
                    }
                    c = dataLine - itemLine + 1;
                    realRealCount = c - 1;
                }
                else
                {
                    //不够一屏，显示前面的数据
                    c = realRealCount = 0;
                }
            }
            else
            {
                realRealCount = c;
            }
            // The panel moves by c lines and the clip offset by the opposite, so the clip stays
            // put on screen. The grid moves back realRealCount lines, which puts its first cell
            // line at data line realRealCount.
            mPanel.transform.localPosition = new Vector3(cachePos.x, cachePos.y + c * 1f * mGrid.cellHeight - cliprestPos, cachePos.z);
            mPanel.clipOffset = new Vector2(0f, -c * 1f * mGrid.cellHeight + cliprestPos);
            mPanel.clipOffset += Vector2.one; mPanel.clipOffset -= Vector2.one;
            mGrid.transform.localPosition = new Vector3(mGrid.cachePos.x, mGrid.cachePos.y - realRealCount * 1f * mGrid.cellHeight, mGrid.cachePos.z);
        }
        else
        {
            float cliprestPos = 0f;
            int realRealCount = 0;
            if (c > dataLine - itemLine)
            {
                if (dataLine > itemLine)
                {
                    if (clipLine >= itemLine || c != dataLine + 1 - itemLine)
                    {
                        cliprestPos = mPanel.finalClipRegion.z - clipLine * 1f * mGrid.cellWidth;
                    }
                    c = dataLine - itemLine + 1;
                    realRealCount = c - 1;
                }
                else
                {
                    // With no more data lines than cell lines, the view goes back to the start.
                    c = realRealCount = 0;
                }
            }
            else
            {
                realRealCount = c;
            }
            mPanel.transform.localPosition = new Vector3(cachePos.x - c * 1f * mGrid.cellWidth + cliprestPos, cachePos.y, cachePos.z);
            mPanel.clipOffset = new Vector2(c * 1f * mGrid.cellWidth - cliprestPos, 0f);
            mPanel.clipOffset += Vector2.one; mPanel.clipOffset -= Vector2.one;
            mGrid.transform.localPosition = new Vector3(mGrid.cachePos.x + realRealCount * 1f * mGrid.cellWidth, mGrid.cachePos.y, mGrid.cachePos.z);
        }
        // count is clamped to the range Loop works in, 0 to dataLine - itemLine, so near the end
        // it can be one less than c.
        this.count = Mathf.Max(0, Mathf.Min(c, dataLine - itemLine));
    }

    /// <summary>
    /// Empties the data and all state lists, and queues every cell, so each one is deactivated on
    /// the next refresh. With save false the scroll goes back to its start; with save true it
    /// stays, and LateUpdate then checks count against whatever data is there by that frame.
    /// </summary>
    public void clearDatas(bool save = true)
    {
        if (!save)
        {
            count = 0;
            this.transform.localPosition = cacheLocalTransformPos;
            mPanel.clipOffset = Vector2.zero;
            mPanel.clipOffset += Vector2.one; mPanel.clipOffset -= Vector2.one;
            mGrid.transform.localPosition = mGrid.cachePos;
        }
        mSave = save;
        datas.Clear();
        mGreys.Clear();
        mSelects.Clear();
        mDisables.Clear();
        dataLine = 0;
        addUpdateItem();
        DisableSpring();
        mMomentum = Vector3.zero;
    }

    /// <summary>
    /// Snapshot of the scroll: count, the local positions of the panel and the grid, and the clip
    /// offset. Load writes them back as they are.
    /// </summary>
    public class SaveEntity
    {
        public int count;
        public Vector3 tVec3;
        public Vector2 cVec2;
        public Vector3 gVec3;
    }
    //保存当前状态
    public SaveEntity Save()
    {
        return new SaveEntity { count = count, tVec3 = this.transform.localPosition, cVec2 = mPanel.clipOffset, gVec3 = mGrid.transform.localPosition };
    }
    //读档
    public void Load(SaveEntity se)
    {
        // A null snapshot resets to the start position. A real one sets mSave, so LateUpdate
        // clamps count if the data has shrunk since the save.
        DisableSpring();
        mMomentum = Vector3.zero;
        if (se != null)
        {
            mSave = true;
            count = se.count;
            this.transform.localPosition = se.tVec3;
            mPanel.clipOffset = se.cVec2;
            mPanel.clipOffset += Vector2.one; mPanel.clipOffset -= Vector2.one;
            mGrid.transform.localPosition = se.gVec3;
        }
        else
        {
            mSave = false;
            count = 0;
            this.transform.localPosition = cacheLocalTransformPos;
            mPanel.clipOffset = Vector2.zero;
            mPanel.clipOffset += Vector2.one; mPanel.clipOffset -= Vector2.one;
            mGrid.transform.localPosition = mGrid.cachePos;
        }
    }

    /// <summary>
    /// 当数据变化时，刷新
    /// </summary>
    /// <param name="datas"></param>
    public void refresh(params object[] datas)
    {
        // With data given, each entry found in the list is written back to its own index, which
        // queues the cell showing it; with none, every cell is queued.
        if (datas.Length > 0)
        {
            foreach (object d in datas)
            {
                int targetIndex = getDataIndex(d);
                if (targetIndex >= 0)
                {
                    setData(d, targetIndex);
                }
            }
        }
        else
        {
            addUpdateItem();
        }
    }

    public int datasCount
    {
        get
        {
            return datas.Count;
        }
    }

    public int curSelectedIndex
    {
        get
        {
            // First entry in selection order, or -1 when nothing is selected, in which case
            // curSelectedData is null.
            if (mSelects.Count > 0)
            {
                return mSelects[0];
            }
            return -1;
        }
    }

    public object curSelectedData
    {
        get
        {
            return getData(curSelectedIndex);
        }
    }

    /// <summary>
    /// Does the per-frame work in this order: build at most one cell, run Init the first time,
    /// settle count after data or save changes, and flush queued refreshes. Then, in play mode
    /// only, it handles a page swipe or lets the momentum coast.
    /// </summary>
    void LateUpdate()
    {
        //只有items不够显示的时候生效，为显示的时候构造item
        if (mIsInit && datas.Count > items.Count && items.Count < mGrid.cellNum)
        {
            // Cells are built only after Init, only while there is more data than cells and the
            // grid is not full, and one per frame. Example: cellNum 12 with 30 entries takes 12
            // frames, and 5 entries take 5.
            GameObject template = Assets.Load("UI/UIPrefabs/" + PrefabPath, typeof(GameObject), Global.AssetBundleUI) as GameObject;
            GameObject go = NGUITools.AddChild(mGrid.gameObject, template);
            NGUITools.SetChildLayer(go.transform, this.gameObject.layer);
            go.name = go.name + "_" + items.Count;
            int c = items.Count;
            int c1 = c / mGrid.maxPerLine;
            int c2 = c % mGrid.maxPerLine;
            if (mGrid.arrangement == UILoopGrid.Arrangement.Vertical)
            {
                go.transform.localPosition = new Vector3(mGrid.cellWidth * (c1), -c2 * mGrid.cellHeight, 0f);
            }
            else
            {
                go.transform.localPosition = new Vector3(c2 * mGrid.cellWidth, -c1 * mGrid.cellHeight, 0f);
            }
            items.Add(go);
            UILoopDraggablePanelContents comp = go.GetComponent<UILoopDraggablePanelContents>();
            comp.createBoxCollider();
            // The cell's buttons and icons raise onContentClick. Its own collider selects it (OnClick),
            // and raises onContentClick too where the cell has no other collider (a tab); once a
            // click, as selecting replays the cell's onClick in the same frame.
            Collider[] colliders = go.GetComponentsInChildren<Collider>(true);
            foreach (Collider col in colliders)
            {
                GameObject target = col.gameObject;
                if (target == go && colliders.Length > 1) continue;
                // Each listener captures its own target, so one handler per collider reports which
                // part was clicked.
                UIEventListener.Get(target).onClick += delegate
                {
                    if (target == go)
                    {
                        if (mLastClicked == go && mLastClickFrame == Time.frameCount) return;
                        mLastClicked = go;
                        mLastClickFrame = Time.frameCount;
                    }
                    if (onContentClick != null) onContentClick(this, go, target);
                };
            }
            addUpdateItem(go);
            // A new cell changes the content size, so the bounds are measured again.
            mCalculatedBounds = false;

            // The deferred selection is replayed once the cells reach its slot or the grid is
            // full. Since the index is already selected, setSelected only replays the click and
            // the notification.
            if (LateSelected && items.Count >= Mathf.Min(mGrid.cellNum, ShouldSelectedIndex + 1))
            {
                if (ShouldSelectedIndex != -1)
                {
                    setSelected(ShouldSendSelected, ShouldSelectedIndex);
                    ShouldSelectedIndex = -1;
                }
                LateSelected = false;
                ShouldSendSelected = true;
            }
            // The deferred goto waits until every entry that can have a cell has one. Adjust
            // springs to the target when a cell shows it; otherwise gotoData jumps.
            if (LateGoto && items.Count >= Mathf.Min(mGrid.cellNum, datas.Count))
            {
                if (ShouldGotoIndex != -1)
                {
                    if (!Adjust(ShouldGotoIndex))
                    {
                        gotoData(ShouldGotoIndex);
                    }
                    ShouldGotoIndex = -1;
                    mPanel.clipOffset += Vector2.one; mPanel.clipOffset -= Vector2.one;
                }
                LateGoto = false;
            }
            //添加完item时
            if (onCellAdded != null)
            {
                onCellAdded(go);
            }
        }
        // Init runs at the end of the first frame, so cell building starts on the second.
        if (!mIsInit)
        {
            Init();
        }
        // If the first cell line now lies past the last entry, gotoData with datas.Count moves to
        // the last one. count is then clamped to 0 through dataLine - itemLine, and becomes 0 when
        // the data fits in the cells.
        if (mSave)
        {
            mSave = false;
            if (count * mGrid.maxPerLine >= datas.Count)
            {
                gotoData(datas.Count);
            }
            //存储纠错
            count = Mathf.Max(0, Mathf.Min(dataLine - itemLine, count));
        }

        if (ShouldUpdateItems.Count > 0)
        {
            // Backward removal by value drains the queue, and onUpdateFinished fires once
            // afterwards.
            for (int i = ShouldUpdateItems.Count - 1; i >= 0; i--)
            {
                updateSingleItem(ShouldUpdateItems[i]);
                ShouldUpdateItems.Remove(ShouldUpdateItems[i]);
            }
            if (onUpdateFinished != null)
            {
                onUpdateFinished(this);
            }
        }

        if (repositionClipping)
        {
            repositionClipping = false;
            mCalculatedBounds = false;
        }

        // Needed for the scroll bars
        if (!Application.isPlaying) return;

        float dt = RealTime.deltaTime;

        // Page swipes are handled only on vertical lists with a listener. A rightward first step
        // calls minus on the page tag and a leftward one calls plus; momentum is dropped and the
        // rest of the frame is skipped. A step within 0.002 of zero leaves the swipe pending.
        if (mPageSwap && mPageTag != null && scrollDir == UILoopGrid.Arrangement.Vertical && onPageIndexChanged != null)
        {
            if (mPageSwapVec3.x > 0.002f)
            {
                mPageTag.minus();
                onPageIndexChanged(this, mPageTag.curPageIndex);
                mPageSwapVec3 = Vector3.zero;
                mPageSwap = false;
                mMomentum = Vector3.zero;
                return;
            }
            else if (mPageSwapVec3.x < -0.002f)
            {
                mPageTag.plus();
                onPageIndexChanged(this, mPageTag.curPageIndex);
                mPageSwapVec3 = Vector3.zero;
                mPageSwap = false;
                mMomentum = Vector3.zero;
                return;
            }
        }
        // Dampen the momentum
        if (mShouldMove && !mPressed)
        {
            // Coasting: the momentum is damped at strength 1, and the returned step is moved,
            // capped at 0.9 of a cell. The direction comes from the sign of the momentum, Loop
            // recycles a line if needed, and constrainToBound pulls back at the ends.
            if (mMomentum.magnitude > 0.0001f)
            {
                Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, 1f, dt);

                MoveAbsolute(offset, true);

                if (mMomentum.magnitude < 0.0001f && onDragFinished != null)
                {
                    onDragFinished();
                }
                DragDirection dir = DragDirection.None;
                if (scrollDir == UILoopGrid.Arrangement.Horizontal)
                {
                    if (mMomentum.x > 0.00001f)
                    {
                        dir = DragDirection.Right;
                    }
                    else
                    {
                        dir = DragDirection.Left;
                    }
                }
                else
                {
                    if (mMomentum.y > 0.00001f) 
                    {
                        dir = DragDirection.Up;
                    }
                    else
                    {
                        dir = DragDirection.Down;
                    }
                }
                Loop(dir);
                constrainToBound();
                return;
            }
            else
            {
                mMomentum = Vector3.zero;
            }
        }
        // Reached while pressed, when the content cannot move, or after momentum was zeroed;
        // leftover momentum decays at strength 9 without moving anything.
        NGUIMath.SpringDampen(ref mMomentum, 9f, dt);
    }

    /// <summary>
    /// Applies one of three limits, and none when disableDragIfFits is set. At the start with fewer
    /// data lines than clip lines, the leading edge is pinned. When the cells do not outnumber the
    /// clip lines, only active widgets are measured, so cells hidden for lack of data do not
    /// stretch the limits. Otherwise limits apply only at the last window, where count equals
    /// dataLine - itemLine.
    /// </summary>
    private void constrainToBound()
    {
        if (!disableDragIfFits)
        {
            if (count <= 0 && dataLine < clipLine)
            {
                // Horizontal lists pin the left edge and vertical ones the top, the edge where the
                // data begins.
                RestrictWithinBounds(scrollDir == UILoopGrid.Arrangement.Horizontal ? bounds.min : bounds.max);
            }
            else if (clipLine <= itemLine)
            {
                RestrictWithOutInActive();
            }
            else if (count == (dataLine - itemLine))
            {
                RestrictWithinBounds(false);
            }
        }
    }

    private void RestrictWithOutInActive()
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans, false);
        RestrictWithinBounds(false, b.min, b.max, false);
    }

    /// <summary>
    /// Compares one content point with the clip's start edge along the scroll axis, the top for
    /// vertical lists and the left for horizontal ones, moved inward by the soft clip margin.
    /// </summary>
    public Vector3 CalculateConstrainOffsetOne(Vector2 vec2)
    {
        Vector4 clip = mPanel.finalClipRegion;
        float hw = clip.z * 0.5f;
        float hh = clip.w * 0.5f;

        Vector2 maxRect = Vector2.zero;
        Vector2 maxArea = Vector2.zero;
        if (scrollDir == UILoopGrid.Arrangement.Vertical)
        {
            maxRect = new Vector2(vec2.x, vec2.y);
            maxArea = new Vector2(clip.x + hw, clip.y + hh - offsetVec3.y);
            if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                maxArea.x -= mPanel.clipSoftness.x;
                maxArea.y -= mPanel.clipSoftness.y;
            }
            return ConstrainRect(maxRect, maxArea, scrollDir);
        }
        else
        {
            maxRect = new Vector2(vec2.x, vec2.y);
            maxArea = new Vector2(clip.x - hw - offsetVec3.x, clip.y - hh);
            if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                maxArea.x += mPanel.clipSoftness.x;
                maxArea.y += mPanel.clipSoftness.y;
            }
            return ConstrainRect(maxRect, maxArea, scrollDir);
        }
    }

    /// <summary>
    /// Returns the shift along dir that moves maxRect onto maxArea, with zero on the other axis.
    /// Example, vertical: a point at y 260 and an edge at 200 give (0, -60).
    /// </summary>
    public static Vector2 ConstrainRect(Vector2 maxRect, Vector2 maxArea, UILoopGrid.Arrangement dir)
    {
        Vector2 vec2 = Vector2.zero;
        if (dir == UILoopGrid.Arrangement.Horizontal)
        {
            if (maxRect.x > maxArea.x)
            {
                vec2.x -= (maxRect.x - maxArea.x);
            }
            if (maxRect.x < maxArea.x)
            {
                vec2.x += (maxArea.x - maxRect.x);
            }
        }
        else
        {
            if (maxRect.y > maxArea.y)
            {
                vec2.y -= (maxRect.y - maxArea.y);
            }
            if (maxRect.y < maxArea.y)
            {
                vec2.y += (maxArea.y - maxRect.y);
            }
        }
        return vec2;
    }

    //以这个为标杆做判断
    private Vector3 pointPos(Transform tran)
    {
        // Measures the cell in its own space and tests its far edge, right or top, first; only if
        // that edge is inside the clip is the near edge tested. Returns the panel shift that
        // brings the failing edge inside, or zero when both are in.
        Vector3 worldPos = Vector3.zero;
        float offset = 0;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(tran, true);
        if (scrollDir == UILoopGrid.Arrangement.Horizontal)
        {
            worldPos = tran.TransformPoint(new Vector2(b.max.x, 0));
            offset = pointOffset(worldPos, true);
            if (Mathf.Approximately(offset, 0))
            {
                worldPos = tran.TransformPoint(new Vector2(b.min.x, 0));
                offset = pointOffset(worldPos, false);
            }
            return new Vector3(offset, 0, 0);
        }
        else
        {
            worldPos = tran.TransformPoint(new Vector2(0, b.max.y));
            offset = pointOffset(worldPos, true);
            if (Mathf.Approximately(offset, 0))
            {
                worldPos = tran.TransformPoint(new Vector2(0, b.min.y));
                offset = pointOffset(worldPos, false);
            }
            return new Vector3(0, offset, 0);
        }
    }

    /// <summary>
    ///判断当前 item 是否超出范围 超出则返回 超出范围 负数
    ///
    ///克，我们本身就是依靠item为标的，这里好比是光速，一切围绕他运行，所有当这个标杆超出可视范围的时候判断他的头部还是尾部超出
    ///
    /// </summary>
    private float pointOffset(Vector3 worldPos, bool isMax)
    {
        // Returns zero without clipping or when the point is inside. Otherwise it returns the
        // signed distance to the clip edge in panel space, inset by the soft margin. Example: clip
        // centre y 0, height 400 and no softness, with a bottom at -250, gives -200 - (-250) = 50,
        // so the panel moves up 50.
        if (mPanel.clipping != UIDrawCall.Clipping.None)
        {
            Matrix4x4 worldToLocal = mPanel.cachedTransform.worldToLocalMatrix;
            Vector3 vec3 = worldToLocal.MultiplyPoint3x4(worldPos);
            float offset = 0;
            if (scrollDir == UILoopGrid.Arrangement.Horizontal)
            {
                if (!isMax)
                {
                    offset = mPanel.finalClipRegion.x - (mPanel.finalClipRegion.z * 0.5f) - offsetVec3.x;
                    if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) offset += mPanel.clipSoftness.x;
                    if (vec3.x < offset) return offset - vec3.x;
                }
                else
                {
                    offset = mPanel.finalClipRegion.x + (mPanel.finalClipRegion.z * 0.5f);
                    if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) offset -= mPanel.clipSoftness.x;
                    if (vec3.x > offset) return offset - vec3.x;
                }
            }
            else
            {
                if (!isMax)
                {
                    offset = mPanel.finalClipRegion.y - (mPanel.finalClipRegion.w * 0.5f);
                    if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) offset += mPanel.clipSoftness.y;
                    if (vec3.y < offset) return offset - vec3.y;
                }
                else
                {
                    offset = mPanel.finalClipRegion.y + (mPanel.finalClipRegion.w * 0.5f) - offsetVec3.y;//下部坐标修正不要部分长度
                    if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) offset -= mPanel.clipSoftness.y;
                    if (vec3.y > offset) return offset - vec3.y;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Passes a click or press to the first cell whose widget bounds the current touch ray crosses.
    /// </summary>
    public void CheckClick()
    {
        UILoopDraggablePanelContents cell = CheckHit();
        if (cell != null)
        {
            cell.OnClick();
        }
    }

    public void CheckPress(bool pressed)
    {
        UILoopDraggablePanelContents cell = CheckHit();
        if (cell != null)
        {
            cell.OnPress(pressed);
        }
    }

    /// <summary>   
    /// 判断UI是否在屏幕里面，当在屏幕外面时不检测点击事件   
    /// </summary>   
    public UILoopDraggablePanelContents CheckHit()
    {
        // Returns the contents component of the first cell, in creation order, whose world bounds
        // the current UICamera ray crosses, or null when none does.
        foreach (GameObject go in items)
        {
            Bounds b = CalculateAbsoluteWidgetBounds(go.transform);
            if (b.IntersectRay(UICamera.currentRay))
            {
                return go.GetComponent<UILoopDraggablePanelContents>();
            }
        }
        return null;
    }

    /// <summary>
    /// Same search, using the rectangle from Function.GetNGUIObjectRect and a point instead of a
    /// ray.
    /// </summary>
    public GameObject CheckItem(Vector2 pos)
    {
        foreach (GameObject go in items)
        {
            Rect r = Function.GetNGUIObjectRect(go);
            if (r.Contains(pos))
            {
                return go;
            }
        }
        return null;
    }

    /// <summary>
    /// Spans the world corners of every enabled widget under trans, widgets on inactive objects
    /// included. With no widgets it is a zero size box at trans, and with a null trans a zero size
    /// box at the origin.
    /// </summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        if (trans != null)
        {
            UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>(true);
            if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
            Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0, imax = widgets.Length; i < imax; ++i)
            {
                UIWidget w = widgets[i];
                if (!w.enabled) continue;
                Vector3[] corners = w.worldCorners;
                for (int j = 0; j < 4; ++j)
                {
                    vMax = Vector3.Max(corners[j], vMax);
                    vMin = Vector3.Min(corners[j], vMin);
                }
            }
            Bounds b = new Bounds(vMin, Vector3.zero);
            b.Encapsulate(vMax);
            return b;
        }
        return new Bounds(Vector3.zero, Vector3.zero);
    }
}
