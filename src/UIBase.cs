/*
 * Base class for NGUI screens that shifts every child panel by one depth offset and can add a
 * shared overlay with a back button and a help popup. Initialite registers the screen's own
 * panels, then schedules a timed callback that builds the overlay and registers the overlay's
 * panels as well. Each registered panel keeps its original depth, so the depth setter can re-apply
 * the offset without it adding up. ReturnToHome clears stored config for some screens that are not
 * in the back history, then goes back or opens a home screen chosen by the static homeType.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

public class UIBase : UITemplate {
	public enum HomeButtonType {
		NONE,
		HOME,
		BATTLE,
		BACK
	}

	public static HomeButtonType homeType;

	private HomeButtonType buttonType = HomeButtonType.NONE;

	protected GameObject btnHome = null;
	protected GameObject btnHelp = null;

	private int mDepth = 0;
	private Dictionary<UIPanel, int> mPanelList = new Dictionary<UIPanel, int>(); 

	/// <summary>
	/// Moves every child of the instantiated prefab under parent, renames parent after the
	/// instance, then deactivates the now empty instance. The loop runs backwards because
	/// reparenting a child lowers childCount.
	/// </summary>
	protected static void LoadUIPrefab(string prefab, Transform parent, bool resources = false) {
		GameObject gameObject = parent.gameObject;
		GameObject prefabGo = resources ? Resources.Load(prefab, typeof(GameObject)) as GameObject : Assets.Load(prefab, typeof(GameObject), Global.AssetBundleUI) as GameObject;
		if (prefabGo.layer != gameObject.layer) {
			NGUITools.SetLayer(prefabGo, gameObject.layer);
		}
		GameObject go = NGUITools.AddChild(gameObject, prefabGo);
		Transform t = go.transform;
		for (int i = t.childCount - 1; i >= 0; --i) {
			t.GetChild(i).parent = parent;
		}
		gameObject.name = go.name;
		go.SetActive(false);
		go.hideFlags = HideFlags.NotEditable;
	}

	public int depth {
		get {
			return mDepth;
		} set {
			if (mDepth == value)
				return;
			mDepth = value;
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null)
				panel.depth = value;
			foreach (KeyValuePair<UIPanel, int> p in mPanelList) {
				p.Key.depth = value + p.Value;
			}
		}
	}

	protected override void Initialite() {
		Initialite(HomeButtonType.NONE, null);
	}

	protected virtual void Initialite(HomeButtonType buttonType, string tips) {	
		if (this is UIHomeworldMenu || this is UIDungeon) {
			UIManager.ClearBack();
		}

		AddPanel(GetComponentsInChildren<UIPanel>(true));
		this.buttonType = buttonType;
		bool enableHelpButton = !string.IsNullOrEmpty(tips);

		// Any type other than NONE is turned into BACK, so HOME and BATTLE both show the back
		// button.
		if (enableHelpButton || this.buttonType != HomeButtonType.NONE) {
			if (this.buttonType != HomeButtonType.NONE) {
				this.buttonType = HomeButtonType.BACK;
			}

			TaskManager.Timeout(delegate() {
                // Unity's overloaded null check catches a screen destroyed before the callback
                // runs.
                if (this == null || (gameObject == null))
                    return;
				GameObject go = Object.Instantiate(Assets.Load("UI/Common/UICommonFunction", Global.AssetBundleUI)) as GameObject;
				Transform gt = go.transform;
				// The local values are saved and restored because assigning a parent keeps the
				// world pose and would otherwise change them.
				Vector3 pos = gt.localPosition;
				Vector3 scale = gt.localScale;
				Vector3 angle = gt.localEulerAngles;
				gt.parent = transform;
				gt.localPosition = pos;
				gt.localScale = scale;
				gt.localEulerAngles = angle;
				AddPanel(go.GetComponentsInChildren<UIPanel>(true));
				btnHome = Function.GetChindrenTransform("btnHome", gt).gameObject;
				UIEventListener.Get(btnHome).onClick = OnHomeClick;
				btnHome.SetActive(this.buttonType == HomeButtonType.BACK);

				btnHelp = Function.GetChindrenTransform("btnHelp", gt).gameObject;
				btnHelp.SetActive(enableHelpButton);
				if (enableHelpButton) {
					GameObject mask = Function.GetChindrenTransform("mask", gt).gameObject;
					GameObject helpBox = Function.GetChindrenTransform("helpBox", gt).gameObject;
					UIRichText txtTitle = Function.GetChindrenTransform("txtTitle", helpBox.transform).GetComponent<UIRichText>();
					UIRichText txtContent = Function.GetChindrenTransform("txtContent", helpBox.transform).GetComponent<UIRichText>();
					string title = string.Empty;
					string content = tips;
					// Looks up the Helper row whose column 1 matches tips. If no row matches, the
					// title stays empty and tips itself is shown as the content.
					List<string[]>  helper = DataBase.GetTabList("Helper");
					foreach (string[] info in helper) {
						if (info[1] == tips) {
							title = info[2];
							content = info[3];
							break;
						}
					}
					UIEventListener.Get(btnHelp).onClick = delegate(GameObject obj) {
						// Toggles the help box. Opening moves the overlay to the UIForward layer,
						// shows the mask and fits a trigger collider to the text.
						if (mask.activeSelf) {
							NGUITools.SetLayer(go, this.gameObject.layer);
							mask.SetActive(false);
							TweenScale.Begin(helpBox, 0.1f, Vector3.zero);
						} else {
							NGUITools.SetLayer(go, LayerMask.NameToLayer("UIForward"));
							mask.SetActive(true);
							helpBox.SetActive(true);
							txtTitle.text = title;
							txtContent.text = content.Replace("{line}", "<img atlasPath='UI/Common/LayoutAtlas' spriteName='22' />");
							BoxCollider b = txtContent.GetComponent<BoxCollider>();
							if (b == null) {
								b = txtContent.gameObject.AddComponent<BoxCollider>();
								b.isTrigger = true;
							}
							int w = txtContent.maxWidth;
							int h = txtContent.GetTextHeight();
							b.size = new Vector3(w, h);
							// The box spans right and down from the text origin, so w=400 and
							// h=120 give a center of (200, -60).
							b.center = new Vector3(w / 2, -h / 2);
							helpBox.transform.localScale = Vector3.zero;
							TweenScale.Begin(helpBox, 0.15f, new Vector3(1, 1, 1));
						}
					};
					UIEventListener.Get(mask).onClick = delegate(GameObject obj) {
						NGUITools.SetLayer(go, this.gameObject.layer);
						mask.SetActive(false);
						TweenScale.Begin(helpBox, 0.1f, Vector3.zero);
					};
				}
			});

		}
	}

	protected void AddPanel(params UIPanel[] panels) {
		foreach (UIPanel panel in panels) {
			// The root panel is left out because the depth setter sets it directly, and panels
			// already in the list are skipped so their original depth is kept.
			if (mPanelList.ContainsKey(panel) || panel.gameObject == gameObject)
				continue;
			mPanelList.Add(panel, panel.depth);
			panel.depth += mDepth;
		}
	}

	protected virtual bool IsReadyToHome() {
		return true;
	}

	protected void ReturnToHome(bool force = false) {
		if (force || buttonType == HomeButtonType.BACK) {
			if (!UIManager.ContainsHistory<UIHeroList>()) {
				RuntimeConfig.Clear<UIHeroList>();
			}
			if (!UIManager.ContainsHistory<UIBagUse>()) {
				RuntimeConfig.Clear<UIBagUse>();
			}
			if (!UIManager.ContainsHistory<UIRank>()) {
				RuntimeConfig.Clear<UIRank>();
			}
			if (!UIManager.ContainsHistory<UIHeroTotem>()) {
				RuntimeConfig.Clear<UIHeroTotem>();
			}
			// A home screen is opened only when UIManager.Back returns false, and homeType decides
			// between the dungeon and the homeworld menu.
			if (!UIManager.Back(this)) {
				if (homeType == HomeButtonType.BATTLE) {
					UIManager.Open<UIDungeon>().EnableFocus();
				} else {
					UIManager.Open<UIHomeworldMenu>();
				}
			}
		}
	}

	private void OnHomeClick(GameObject go) {
		if (IsReadyToHome()) {
			ReturnToHome();
		}
	}
}
