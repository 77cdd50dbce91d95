/*
 * Lets the player drag a team model over the homeworld floor and drop it on another model or slot
 * to reorder the formation. OnDrag makes the model follow the pointer along the object named floor
 * and flags a drag. On release, OnPress swaps with an overlapping model through SwapPos or claims
 * an overlapping slot, reports the move through ChangePos and tweens the model onto its slot. Both
 * handlers do nothing unless the homeworld menu exists and is active.
 */
using UnityEngine;

public class IntertractWithModel : MonoBehaviour
{
	/// <summary>
	/// Slot object this model stands on; its name ends in the slot digit, e.g. pos3 gives 3.
	/// </summary>
	public GameObject curPos;
	/// <summary>
	/// Set by OnDrag so that a release only resolves a drop after a real drag, not after a plain
	/// tap.
	/// </summary>
	private bool hold = false;
	
	private BoxCollider collider;

	static Vector3 V3 = new Vector3(0,0.1f,0);
	void Start ()
	{
		collider = gameObject.GetComponent<BoxCollider>();
	}
	void OnDrag (Vector2 delta)
	{
		UIHomeworldMenu menu = UIManager.Get <UIHomeworldMenu>();
		if(menu == null || !menu.gameObject.activeSelf)
			return;
		hold = true;
		// When the pointer misses the floor, the ray is retried at the pointer's x with y pinned
		// one pixel beyond the floor bounds' screen projection (min corner when the pointer is
		// above it, max corner when below), so the model stays on the floor's edge.
		if (Hit(Input.mousePosition))
			return;

		GameObject floor = GameObject.Find("floor");
		if (floor != null) {
			BoxCollider col = floor.GetComponent <BoxCollider>();
			if (col != null) {
				Vector3 mousePos = new Vector3(Input.mousePosition.x, Camera.main.WorldToScreenPoint(col.bounds.min).y - 1, 0);
				if (Input.mousePosition.y > mousePos.y) {
					Hit (mousePos);
					return;
				}else {
					mousePos = new Vector3(Input.mousePosition.x,  Camera.main.WorldToScreenPoint(col.bounds.max).y + 1, 0);
					if (Input.mousePosition.y < mousePos.y) {
						Hit (mousePos);
					}
					return;
				}
			}
		}
	}
	bool Hit (Vector3 pos)
	{
		Ray ray = Camera.main.ScreenPointToRay(pos);	
		RaycastHit[] hits = Physics.RaycastAll (ray, Mathf.Infinity);
		foreach (RaycastHit hit in hits) {
			if (hit.collider.gameObject.name == "floor") {
				gameObject.transform.position = hit.point;
				return true;
			}
		}
		return false;
	}

	void OnPress(bool bl)
	{
		UIHomeworldMenu menu = UIManager.Get <UIHomeworldMenu>();
		if(menu == null || !menu.gameObject.activeSelf)
			return;
		if (bl) {
			menu.scroll.IsRunning = false;
		}
		if (!bl && hold) {
			menu.scroll.IsRunning = true;
			UICamera.currentTouch.pressed = null;
			hold = false;
			bool swaped = false;
			// Overlap with another model's collider is checked first; the first swap that succeeds
			// ends the search.
			foreach (GameObject go in menu.formation.PlayerActorPrefabs) {
				if (go != null && go != gameObject) {
					if (go.collider.bounds.Intersects (collider.bounds)) {
						if(SwapPos(go)){
							swaped = true;
							break;		
						}			
					} 
				}
			}
			if(!swaped){
				foreach (GameObject go in menu.formation.HeroPosGroup) {
					if (go != null && go.collider != null) {
						if (go.collider.bounds.Intersects (collider.bounds)) {
							// Any other model already on the target slot first trades places with
							// this one through SwapPos.
							foreach(GameObject tep in menu.formation.PlayerActorPrefabs){
								if(tep != null){
									IntertractWithModel iwm = tep.GetComponent<IntertractWithModel>();
									if(iwm && iwm.curPos == go){
										if(tep != gameObject){
											SwapPos(tep);
										}
										break;
									}	
								}
							}
							// Slot digits index the team one-based, so pos3 reads Team[2]; slot
							// names must end in a single digit.
							int i1 = int.Parse (curPos.name.Substring(curPos.name.Length - 1));

							UIEventListener uee = curPos.GetComponent<UIEventListener>();
							if(uee != null)
								uee.enabled = false;
							GameObject sign1 = Function.GetChindrenTransform("paizi", curPos.transform).gameObject;
							GameObject sign2 = Function.GetChindrenTransform("paizi", go.transform).gameObject;
							GameObject SelectSign1 = Function.GetChindrenTransform("XuanZe", curPos.transform).gameObject;
							GameObject SelectSign2 = Function.GetChindrenTransform("XuanZe", go.transform).gameObject;
							// The paizi and XuanZe children are traded between the two slots so
							// the slot markers follow the occupant.
							sign1.transform.parent = go.transform;
							sign2.transform.parent = curPos.transform;
							TweenPaizi(sign1);
							TweenPaizi(sign2);
							NGUITools.SetActiveSelf (SelectSign1.gameObject,false);
							NGUITools.SetActiveSelf (SelectSign2.gameObject,true);
							int i2 = int.Parse (curPos.name.Substring(curPos.name.Length - 1));
							curPos = go;
							uee = curPos.GetComponent<UIEventListener>();
							if(uee != null)
								uee.enabled = true;
							gameObject.transform.localScale = curPos.transform.localScale;
							int i3 = int.Parse (curPos.name.Substring(curPos.name.Length - 1));
							// The model's name holds its slot number; ChangePos is only called
							// when that number changes.
							if( int.Parse(gameObject.name) != i3){
								gameObject.name = i3.ToString();
								UIManager.Get<UIHomeworldMenu>().ChangePos(Global.Player.Team[i1-1], i3, i2);
							}
							break;
						}
					}
				}
			}
			// Runs on every release after a drag and snaps the model to its possibly new slot over
			// 0.2 seconds.
			TweenPosition.Begin(gameObject, 0.2f, curPos.transform.position);
		}
	}

	/// <summary>
	/// Returns false and changes nothing when go has no IntertractWithModel. Otherwise the two
	/// models trade slot, scale and name, and go is tweened to this model's old slot while the
	/// caller tweens this one.
	/// </summary>
	bool SwapPos(GameObject go){
		IntertractWithModel iwm1 = go.GetComponent<IntertractWithModel>();
		if (iwm1) {
			
			GameObject tempPos = curPos;
			Vector3 tempScale = transform.localScale;
			transform.localScale = iwm1.curPos.transform.localScale;
			curPos = iwm1.curPos;
			iwm1.curPos = tempPos;
			iwm1.transform.localScale = tempScale;
			
			string str = gameObject.name;
			gameObject.name = iwm1.gameObject.name;
			iwm1.gameObject.name = str;
			int i2 = int.Parse (curPos.name.Substring(curPos.name.Length - 1));
			int i3 = int.Parse (tempPos.name.Substring(tempPos.name.Length - 1));
			UIManager.Get<UIHomeworldMenu>().ChangePos(Global.Player.Team[i3-1], i2, i3);
			TweenPosition.Begin(go, 0.2f, tempPos.transform.position);
			return true;	
		}
		return false;
	}

	void TweenPaizi(GameObject go){
		// Puts a moved sign 0.1 units above its new slot's origin.
		go.transform.localPosition = V3;
	}
}
