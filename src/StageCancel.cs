/*
 * Turns a click on a full-screen catcher collider into formation callbacks by casting a ray
 * through the pointer and acting on the first battle_hero hit other than itself.
 */
using UnityEngine;

public class StageCancel : MonoBehaviour
{
	public delegate void GameObjectDelegate (GameObject model);
	public delegate void IntDelegate (int posIndex);
	public delegate void voidDelegate ();

	public GameObjectDelegate onHero;
	public IntDelegate onHeroPosIndex;
	public voidDelegate onTransformer;
	public voidDelegate onBlank;
	public voidDelegate onTotem;

	void Start ()
	{
		BoxCollider col = GetComponent <BoxCollider>();
		// Sized to App.width by App.height so that every click lands on this collider.
		col.size = new Vector3 (App.width, App.height, 1);
	}

	void OnClick ()
	{
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition); 
		RaycastHit[] hitsTest;
		bool isHit = false;
		hitsTest = Physics.RaycastAll (ray, Mathf.Infinity); 
		foreach (RaycastHit hit in hitsTest) {		
			if (hit.collider.gameObject.layer == LayerMask.NameToLayer ("battle_hero") && hit.collider.gameObject != gameObject) {
				IntertractWithModel iwm = hit.collider.gameObject.GetComponent<IntertractWithModel> ();
				isHit = true;
				// Names 6 and 7 are the machine pet and the totem. A model carrying
				// IntertractWithModel reports its slot, and any other hit reports its name parsed
				// as a slot number, which throws if the name is not numeric.
				if(hit.collider.name == "6"){
					if (onTransformer != null) {
						onTransformer ();
					}
					break;
				}
				if(hit.collider.name == "7"){
					if (onTotem != null) {
						onTotem ();
					}
					break;
				}
				if (iwm != null) {
					if (onHero != null) {
						onHero (iwm.curPos);
					}
				} else {
					if (onHeroPosIndex != null) {
						onHeroPosIndex (int.Parse(hit.collider.name));
					}
				}
				break;
			}
		}
		// onBlank fires only when no battle_hero object other than this one was hit.
		if (!isHit && onBlank != null) {
			onBlank();
		}
	}
}
