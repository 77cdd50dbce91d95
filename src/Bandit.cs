/*
 * Scrolls a vertical strip of child cells down each frame like a slot reel. The cell that leaves
 * the panel is moved back to the top, and speed eases toward zero. Start collects the children and
 * finds the enclosing UIPanel that visibility tests need. Once a wrapped cell shows ResultIconName
 * at a low enough speed, it becomes the target, setCellPos stops it exactly at y = 0, and Update
 * raises onFinished once.
 */
using UnityEngine;
public class Bandit : MonoBehaviour
{
		private float speed;
		public float Speed {
				set {
						// Only positive input is kept, and it is stored negated so cells move
						// down: Speed = 8 gives speed -8, while 0 or a negative value leaves speed
						// unchanged.
						if (value > 0) {
								speed = -1 * value;
						}
				}
		}

		private float speedDelta;
		public float SpeedDelta {
				set {
						speedDelta = value;
				}
		}

		private UIPanel mPanel;
		public BetterList<GameObject> Cells = new BetterList<GameObject> ();
		public delegate void OnFinished ();
		public OnFinished onFinished;
		public bool isFinished = false;
		public bool isOver = false;
		public string ResultIconName = string.Empty;

		private GameObject resultCell;
		// Use this for initialization
		void Start ()
		{
				mPanel = NGUITools.FindInParents<UIPanel> (gameObject);
				foreach (Transform item in transform) {
						Cells.Add (item.gameObject);
				}
				SortCells ();
		}
		
		// Update is called once per frame
		void Update ()
		{ 
				if (!Mathf.Approximately (0, speed)) {
						setCellPos ();
						if (setCellLoop ()) {
								SortCells ();
						}
				}
				// setCellPos sets isFinished; clearing it here makes onFinished fire once per
				// stop, while isOver stays true afterwards.
				if(isFinished && onFinished != null){
						isFinished = false;
						isOver = true;
						onFinished ();
				}
		}

		void SortCells ()
		{
				// Orders cells by descending local y, so Cells[0] is the topmost and Cells[2] is
				// the third from the top, the cell that setCellLoop wraps.
				Cells.Sort (delegate(GameObject y1, GameObject y2) {
						Vector3 temp = y2.transform.localPosition;
						return temp.y.CompareTo (y1.transform.localPosition.y);
				});
		}

		void setCellPos ()
		{
				//最终停止状态，设置路线方式特殊
				if (resultCell == null) {
						setAllCellPos ();
				} else {
						//结果路线
						if (resultCell.transform.localPosition.y > 0) {
								// Example: speed -15 with the result cell at y 10 gives 10 - 15 =
								// -5, so speed becomes -10 and this last step lands the cell on 0.
								if (resultCell.transform.localPosition.y + speed <= 0) {
										//调整到中间线上
										speed = -resultCell.transform.localPosition.y;
										setAllCellPos ();
										speed = 0;
										resultCell = null;
										isFinished = true;
								} else {
										setAllCellPos ();
								}
						} else {
								setAllCellPos ();
						}
				}
		}

		void setAllCellPos ()
		{
				//每个定位cell位置
				foreach (GameObject obj in Cells) {
						// Lerp with t = 1 returns its target, so this simply adds speed to y.
						obj.transform.localPosition = Vector3.Lerp (obj.transform.localPosition,
								new Vector3 (obj.transform.localPosition.x, 
										obj.transform.localPosition.y + this.speed, 
										obj.transform.localPosition.z)
								, 1);
				}
		}
		
		bool setCellLoop ()
		{
				if (!IsVisible (Cells [2].transform)) {
						if (Cells [2].transform.localPosition.y < 0) {
								Cells [2].transform.localPosition = new Vector3 (
				                        Cells [2].transform.localPosition.x,//底部再转移到顶部，Y坐标 底部Y坐标加cell高
				                        Cells [0].transform.localPosition.y + CELLHEIGHT, 
				                        Cells [2].transform.localPosition.z);//loop第三个cell
								// Adding speedDelta on each wrap slows the reel, and Min caps
								// speed at 0 so the reel never reverses.
								speed = Mathf.Min (0, speed + speedDelta);
								UISprite sprite = Cells [2].GetComponentInChildren<UISprite> ();
								string temp = string.Empty;
								// 已经来不及停了！
				                if (speed < -10 || resultCell != null)
				                {
				                } else if (ResultIconName == sprite.spriteName) {
										// A target is picked only when speed is -10 or slower and
										// no target is set yet. Zeroing speedDelta holds the
										// current speed until setCellPos stops the reel.
										temp = ResultIconName;
										ResultIconName = string.Empty;
										resultCell = Cells [2];
										speedDelta = 0;
								}
								return true;
						}
				}
				return false;
		}

		const float CELLWIDTH = 100;
		const float CELLHEIGHT = 120;

		public bool IsVisible (Transform tran)
		{
				// Tests the four corners of a CELLWIDTH by CELLHEIGHT box centred on the cell
				// origin; the cell counts as visible if any corner is inside mPanel.
				Vector3 a = tran.TransformPoint (new Vector2 (0.5f * CELLWIDTH, 0.5f * CELLHEIGHT));
				Vector3 b = tran.TransformPoint (new Vector2 (-0.5f * CELLWIDTH, -0.5f * CELLHEIGHT));
				Vector3 c = tran.TransformPoint (new Vector2 (0.5f * CELLWIDTH, -0.5f * CELLHEIGHT));
				Vector3 d = tran.TransformPoint (new Vector2 (-0.5f * CELLWIDTH, 0.5f * CELLHEIGHT));
				return mPanel.IsVisible (a) || mPanel.IsVisible (b) || mPanel.IsVisible (c) || mPanel.IsVisible (d);
		}
}
