/*
 * Plays the drop animation, then after 300 ms reveals the icon box with the dropped item;
 * destroying the object cancels that pending timer.
 */
using UnityEngine;

public class BattleDropBox : MonoBehaviour {

	public UIIconBox uiiconBox;

	private int taskId;

	// Use this for initialization
	void Start () {
		uiiconBox.gameObject.SetActive (false);
	}

	public void Drop(ItemType type,int id)
	{
		animation.Play ();

		taskId = TaskManager.Timeout (() => {
			if(uiiconBox != null)
			{
				uiiconBox.gameObject.SetActive (true); 
				uiiconBox.SetIcon(type,id,string.Empty,false);
			}
		}, 300);
	}

	private void OnDestroy()
	{
		TaskManager.Remove (ref taskId);
	}
}
