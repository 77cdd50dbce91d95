/*
 * Shows a two-choice branch during a film. A speech bubble with the tip text is placed at the
 * actor's head, and a two-button panel is added under the battle UI. The film manager's break flag
 * stays set until either button is clicked. Each click handler destroys both objects before it
 * clears the flag.
 */
using UnityEngine;
using System.Collections;

class FilmBranch : FilmBase
{
	public FilmBranch(Hashtable data) : base(data)
	{
		commandActor = (string) data["actorName"];
		branchTip = (string) data["branchTip"];
		branchLabelA = (string) data["branchLabelA"];
		branchLabelB = (string) data["branchLabelB"];
		// Every branch step sets autoRelease, whatever the data holds.
		autoRelease = true;
	}

	string branchTip = string.Empty;
	string branchLabelA = string.Empty;
	string branchLabelB = string.Empty;

	string commandActor = string.Empty;

	public override void Play()
	{
		base.Play();

		// The actor is resolved by name only when the base has not already supplied one. Its model
		// must have a child named head, or placing the bubble throws.
		if(actorObject == null)
		{
			actorObject = FilmManager.GetInstance().ParseCommandActor(commandActor);
		}

		GameObject perfab = Assets.Load("UI/UIBattle/FilmSpeak", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		GameObject speakObj = Function.InstantiateChindrenPerfab(perfab, UIManager.Get<UIBattle>().transform);
		speakObj.transform.position = Function.WorldPointToUIPoint(actorObject.Model.transform.Find("head").position);
		UIRichText speakText = speakObj.transform.Find("txtSpeak").GetComponentInChildren<UIRichText>();
		speakText.text = branchTip;

		GameObject bperfab = Assets.Load("UI/UIBattle/FilmBranch", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		GameObject branchObj = Function.InstantiateChindrenPerfab(bperfab, UIManager.Get<UIBattle>().transform);
		branchObj.transform.Find("txtBtnA").GetComponent<UIZoomButton>().text = branchLabelA;
		branchObj.transform.Find("txtBtnB").GetComponent<UIZoomButton>().text = branchLabelB;

		FilmManager.GetInstance().SetBreak(true);
		UIEventListener.Get(branchObj.transform.Find("txtBtnA").gameObject).onClick = delegate(GameObject go){
			GameObject.Destroy(branchObj);
			GameObject.Destroy(speakObj);
			// Button A passes 2 and button B passes 1 to RemoveBranchIndex. The break flag is
			// cleared only after the index has been removed.
			FilmManager.GetInstance().RemoveBranchIndex(2);
			FilmManager.GetInstance().SetBreak(false);

		};

		UIEventListener.Get(branchObj.transform.Find("txtBtnB").gameObject).onClick = delegate(GameObject go){
			GameObject.Destroy(branchObj);
			GameObject.Destroy(speakObj);
			FilmManager.GetInstance().RemoveBranchIndex(1);
			FilmManager.GetInstance().SetBreak(false);
		};
	}

	public override void Release()
	{
		base.Release();
	}
}
