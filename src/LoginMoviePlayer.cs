/*
 * Plays the login intro: the login UI opens fully transparent, and the main camera starts on a
 * named path and receives world-space UI events. Two actor prefabs run with foot effects while the
 * camera follows its path, looking at a target that moves along a second path. Timed tasks move
 * the actors forward at 1.1 s, fade the login UI in over 1.5 s from 2.5 s, and destroy the actors,
 * the look target and this object at 4.6 s.
 */
using System.Collections;
using UnityEngine;

public class LoginMoviePlayer : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	public void PlayMovie ()
	{
		var ui_login = UIManager.Open<UILogin> ();
		ui_login.GetComponent<UIPanel> ().alpha = 0;
		var positions = iTweenPath.GetPath ("LoginCameraPath");
		var lookPositions = iTweenPath.GetPath ("LoginCameraLookPath");
		// Both paths must hold at least one point, since the camera starts at the first point of
		// each.
		Camera.main.transform.localPosition = positions [0];
		Camera.main.fieldOfView = App.mainCameraFOV (23f);
		Camera.main.transform.LookAt (lookPositions [0]);
		var uiCamera = Camera.main.gameObject.AddComponent<UICamera> ();
		uiCamera.transform.localPosition = new Vector3 (0f, 15, 48);
		uiCamera.transform.localEulerAngles = new Vector3 (16f, 180f, 0f);
		uiCamera.eventType = UICamera.EventType.World;
		var jiansheng_perfab = Assets.Load ("Actor/jiansheng0", typeof(GameObject), Global.AssetBundleActor) as GameObject;
		var konglong_perfab = Assets.Load ("Actor/xunmenglong1", typeof(GameObject), Global.AssetBundleActor) as GameObject;
		var jiansheng = Function.InstantiateChindrenPerfab (jiansheng_perfab, transform);
		var konglong = Function.InstantiateChindrenPerfab (konglong_perfab, transform);
		jiansheng.transform.localPosition = new Vector3 (0, 0.3483515f, -38.94994f);
		konglong.transform.localPosition = new Vector3 (-0.1860455f, -1.064514f, -47.23531f);
		konglong.transform.localScale = Vector3.one * 2f;
		jiansheng.GetComponent<Animation> () ["Run"].speed = 2f; 
		jiansheng.GetComponent<Animation> ().Play ("Run");
		konglong.GetComponent<Animation> ().Play ("Run");
		var runEffect = Assets.Load ("Effect/RunEffect", typeof(GameObject), Global.AssetBundleEffect) as GameObject;
		var jian_effect = Function.InstantiateChindrenPerfab (runEffect, jiansheng.transform.Find ("foot").transform);
		var kl_effect = Function.InstantiateChindrenPerfab (runEffect, konglong.transform.Find ("foot").transform);
		Function.SetParticlePlay (jian_effect.transform);
		Function.SetParticlePlay (kl_effect.transform);
		var lookTarget = new GameObject ();
		lookTarget.name = "lookTarget";
		lookTarget.transform.parent = transform;
		// The look target finishes in 3.3 s while the camera takes 4.5 s, so for the last 1.2 s
		// the camera turns toward the final look point.
		var moveToOptions = new Hashtable ();
		moveToOptions.Add ("path", lookPositions);
		moveToOptions.Add ("easeType", iTween.EaseType.linear);
		moveToOptions.Add ("movetopath", false);
		moveToOptions.Add ("time", 3.3f);
		iTween.MoveTo (lookTarget, moveToOptions);
		var moveToOptions2 = new Hashtable ();
		moveToOptions2.Add ("path", positions);
		moveToOptions2.Add ("easeType", iTween.EaseType.easeOutQuad);
		moveToOptions2.Add ("movetopath", false);
		moveToOptions2.Add ("looktarget", lookTarget.transform);
		moveToOptions2.Add ("time", 4.5f);
		iTween.MoveTo (Camera.main.gameObject, moveToOptions2);
		// The actors start at 1.1 s and arrive after 2.7 s, at 3.8 s, before the cleanup at 4.6 s.
		TaskManager.Timeout (() => {
			var charactorTo = new Hashtable ();
			charactorTo.Add ("easeType", iTween.EaseType.easeInQuad);
			charactorTo.Add ("time", 2.7f);
			charactorTo.Add ("position", new Vector3 (0f, 0, 58));
			iTween.MoveTo (jiansheng, charactorTo);
			charactorTo = new Hashtable ();
			charactorTo.Add ("easeType", iTween.EaseType.easeInQuad);
			charactorTo.Add ("time", 2.7f);
			charactorTo.Add ("position", new Vector3 (0f, 0, 48));
			iTween.MoveTo (konglong, charactorTo);
		}, 1100);
		// Destroying gameObject also removes this component, but the UICamera added to the main
		// camera stays.
		TaskManager.Timeout (() => {
			Destroy (jiansheng);
			Destroy (konglong);
			Destroy (lookTarget);
			Destroy (gameObject);
		}, 4600);
		TaskManager.Timeout (() => {
			TweenAlpha.Begin (ui_login.gameObject, 1.5f, 1f);
		}, 2500);
	}
}
