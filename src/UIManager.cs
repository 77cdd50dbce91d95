/*
 * Keeps every managed NGUI panel in a list ordered bottom to top and gives each a depth in steps
 * of UI_MAX_DEPTH, so a newly opened or raised panel draws above the highest active one. A modal
 * panel takes two steps: the single shared mask layer sits one step below it to catch clicks meant
 * for panels underneath, and it moves to the forward anchor when the panel is also IForward. Open,
 * Close, BringToTop and Replace shift depths and then re-place the mask. Replace and Back keep a
 * history of types for back navigation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UIManager
{
	/// <summary>
	/// This is the depth gap between neighbouring panels; a modal panel uses two gaps, the lower
	/// one for the mask.
	/// </summary>
	private static readonly int UI_MAX_DEPTH = 100;

	private static GameObject Root;

	/// <summary>
	/// IForward panels and the lock layer are parented here. Its parent object is switched on when
	/// one of them is shown, and CloseAll switches it off.
	/// </summary>
	private static GameObject Forward;

	private static Transform maskLayer;

	private static List<UIBase> UIBaseList;
	private static UIRoot uiRoot;

    /// <summary>
    /// Holds the types of panels left through Replace, newest last; Add keeps each type in it only
    /// once.
    /// </summary>
    private static List<Type> mPanelStack;
    /// <summary>
    /// Holds the panel opened by the last Replace or Back; Replace&lt;U&gt; closes it before
    /// opening the next one.
    /// </summary>
    private static UIBase currentOpened;

	private static Transform lockLayer;

	private static Callback lockCallback;

	/// <summary>
	/// Runs on the first use of UIManager, so both anchor paths must already exist in the scene;
	/// the line after the Find calls uses the forward anchor directly.
	/// </summary>
	static UIManager()
	{
		UIManager.UIBaseList = new List<UIBase>();
        UIManager.mPanelStack = new List<Type>();
        UIManager.currentOpened = null;
		UIManager.Root = GameObject.Find("UI Root (2D)/Camera/Anchor");
		UIManager.Forward = GameObject.Find("UI Root (2D)/CameraForward/Anchor");
		UIManager.Forward.gameObject.layer = LayerMask.NameToLayer("UIForward");
		UIManager.AdaptiveUI();
		// With useTexture false the 0.5 alpha is not applied, so the mask is a zero-size widget
		// whose trigger collider blocks clicks without drawing.
		UIManager.maskLayer = UIManager.CreateMaskLayer(0.5f, false);
	}
	/// <summary>
	/// Walks down from the top of the list to the first active panel and returns its depth plus one
	/// step, skipping inactive panels. Example: a panel at 1 and an active modal at 201 give 301.
	/// With no active panel the result is 1.
	/// </summary>
	public static int GetNextDepth()
	{
		int count = UIManager.UIBaseList.Count;
		int i;
        if(count>0 )
        for (i = count - 1 ; i >= 0; --i)
        {
            UIBase panel = UIManager.UIBaseList[i];
            if (panel.gameObject.activeSelf)
            {
                return panel.depth + UIManager.UI_MAX_DEPTH;
            }
        }
		return 1;
	}
	private static void Destroy(UnityEngine.Object obj)
	{
		UnityEngine.Object.DestroyImmediate(obj);
	}
	/// <summary>
	/// Keeps the 960-unit design width fully visible. On screens proportionally taller than 960x640
	/// the logical height grows with the aspect ratio; otherwise it stays 640. Example: a 1024x768
	/// screen gives round(960/1024*768) = 720.
	/// </summary>
	private static void AdaptiveUI()
	{
		int designWidth = 960;
		int designHeight = 640;
		UIManager.uiRoot = UnityEngine.Object.FindObjectOfType<UIRoot>();
		if (UIManager.uiRoot != null)
		{
			if ((float)Screen.height / (float)Screen.width > (float)designHeight / (float)designWidth)
			{
				UIManager.uiRoot.manualHeight = Mathf.RoundToInt((float)designWidth / (float)Screen.width * (float)Screen.height);
			}
			else
			{
				UIManager.uiRoot.manualHeight = designHeight;
			}
		}
	}

	/// <summary>
	/// Reuses the listed instance of T if there is one; otherwise it creates an inactive panel
	/// under Root and adds T to it. In both cases the panel is appended to the list with a fresh
	/// depth, so it becomes the top entry.
	/// </summary>
	public static T Open<T>() where T : UIBase
	{
		T t = UIManager.Get<T>();
		GameObject gameObject = null;
		bool created = false;
		if ((UnityEngine.Object)t == null)
		{
			created = true;
			UIPanel uIPanel = NGUITools.AddChild<UIPanel>(UIManager.Root);
			gameObject = uIPanel.gameObject;
			// Adding T while the object is inactive holds back T's Awake and OnEnable until
			// SetActive(true) below, after its depth has been set.
			gameObject.SetActive(false);
			t = gameObject.AddComponent<T>();
		}
		else
		{
			gameObject = t.gameObject;
			// The panel is taken out here and re-added at the end, so the list order matches
			// opening order.
			UIManager.UIBaseList.Remove(t);
		}
		int depth = UIManager.GetNextDepth();
		// For a modal, the mask takes the next depth and the panel goes one step above it. For
		// example, a next depth of 201 puts the mask at 201 and the panel at 301.
		if (t is IModal)
		{
			UIManager.SetMaskLayerDepth(depth, t is IForward);
			depth += UIManager.UI_MAX_DEPTH;
		}
		t.depth = depth;
		UIManager.UIBaseList.Add(t);
		gameObject.SetActive(true);
		if (t is IForward)
		{
			UIManager.Forward.transform.parent.gameObject.SetActive(true);
			t.transform.parent = UIManager.Forward.transform;
			NGUITools.SetLayer(gameObject, UIManager.Forward.layer);
		}
		// Only newly created panels that are not IFix are shifted down by half the height
		// AdaptiveUI added. For example, a manualHeight of 720 moves the panel 40 units down.
		if (created && gameObject != null && !(t is IFix))
		{
			Vector3 position = gameObject.transform.localPosition;
			position.y = gameObject.transform.localPosition.y - (UIManager.uiRoot.manualHeight - 640) * 0.5f;
			gameObject.transform.localPosition = position;
		}
		return t;
	}
      
	public static void Close<T>() where T : UIBase
	{
		UIManager.Close<T>(true, false, false);
	}
	public static void Close<T>(bool destroy) where T : UIBase
	{
		UIManager.Close<T>(destroy, false, false);
	}
	public static void Close<T>(bool destroy, bool unloadUnusedAssets) where T : UIBase
	{
		UIManager.Close<T>(destroy, unloadUnusedAssets, false);
	}
	/// <summary>
	/// ignoreMaskLayer is set only by Replace, which places the mask itself right after closing.
	/// </summary>
	private static void Close<T>(bool destroy, bool unloadUnusedAssets, bool ignoreMaskLayer) where T : UIBase
	{
		T t = UIManager.Get<T>();
		if ((UnityEngine.Object)t != null)
		{
			UIManager.Close(t, destroy, unloadUnusedAssets, ignoreMaskLayer);
		}
	}
	public static void Close(UIBase ui)
	{
		UIManager.Close(ui, true, false, false);
	}
	public static void Close(UIBase ui, bool destroy)
	{
		UIManager.Close(ui, destroy, false, false);
	}
	public static void Close(UIBase ui, bool destroy, bool unloadUnusedAssets)
	{
		UIManager.Close(ui, destroy, unloadUnusedAssets, false);
	}
	/// <summary>
	/// If the panel was active, every active panel above it moves down one step, then the mask goes
	/// under the topmost other active modal. Example: a panel at 401 above the closed one becomes
	/// 301.
	/// </summary>
	private static void Close(UIBase ui, bool destroy, bool unloadUnusedAssets, bool ignoreMaskLayer)
	{
		if (ui == null)
		{
			return;
		}
		if (ui.gameObject.activeSelf)
		{
			int i = UIManager.UIBaseList.IndexOf(ui);
			if (i >= 0)
			{
				int j = i+1;
				int count = UIManager.UIBaseList.Count;
				while (j < count)
				{
					UIBase panel = UIManager.UIBaseList[j];
					if (panel.gameObject.activeSelf)
					{
						panel.depth -= UIManager.UI_MAX_DEPTH;
					}
                    j++;
				}
				bool isForward = false;
				if (!ignoreMaskLayer)
				{
					// maskDepth stays 0 when no other active modal exists, and SetMaskLayerDepth
					// then hides the mask.
					int maskDepth = 0;
					i = UIManager.UIBaseList.FindLastIndex((UIBase obj) => {
                     	if (obj != ui && obj is IModal && obj.gameObject.activeSelf)
                        {
                            maskDepth = obj.depth - UIManager.UI_MAX_DEPTH;
                            isForward =( obj is IForward);
                            return true;
                        }
                        return false;
                    });
                   UIManager.SetMaskLayerDepth(maskDepth, isForward);
				}
			}
		}
		// With destroy set, the panel leaves the list and is destroyed at once. Without it, the
		// panel stays listed but inactive, so Get and Exist still find it and a later Open reuses
		// it.
		if (destroy)
		{
			if (ui != null)
			{
				UIManager.UIBaseList.Remove(ui);
			}
			UIManager.Destroy(ui.gameObject);
		}
		else
		{
			ui.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Destroys every listed panel, oldest first and whether active or not, then hides the mask and
	/// the forward branch. Popup messages and the lock layer are not in the list.
	/// </summary>
	public static void CloseAll(bool unloadUnusedAssets)
	{
		while (UIManager.UIBaseList.Count > 0)
		{
			UIManager.Destroy(UIManager.UIBaseList[0].gameObject);
			UIManager.UIBaseList.RemoveAt(0);
		}
		UIManager.SetMaskLayerDepth(0, false);
		UIManager.Forward.transform.parent.gameObject.SetActive(false);
	}

	public static U Replace<T, U>() where T : UIBase where U : UIBase
	{
		return UIManager.Replace<T, U>(true, false);
	}
	public static U Replace<T, U>(bool destroy) where T : UIBase where U : UIBase
	{
		return UIManager.Replace<T, U>(destroy, false);
	}
    /// <summary>
    /// Appends the type, or moves it to the end if it is already there. Example: [A, B, C] plus A
    /// gives [B, C, A].
    /// </summary>
    private static void Add(Type type)
    { 
        int find = mPanelStack.IndexOf(type);
        if (find < 0)
        {
            mPanelStack.Add(type);
        }
        else if (find < mPanelStack.Count-1)
        {
            mPanelStack.Remove(type);
            mPanelStack.Add(type);
        }
    }
    public static bool ContainsHistory<T>() where T : UIBase
    {
        return mPanelStack.Contains(typeof(T));
    }
    /// <summary>
    /// Records T in the history and closes T without re-placing the mask. It then places the mask
    /// for U before Open, which places it again for a modal U, and remembers U as currentOpened.
    /// </summary>
    public static U Replace<T, U>(bool destroy, bool unloadUnusedAssets) where T : UIBase where U : UIBase
	{
        Add(typeof(T));
        UIManager.Close<T>(destroy, unloadUnusedAssets, true);
		if (typeof(IModal).IsAssignableFrom(typeof(U)))
		{
            UIManager.SetMaskLayerDepth(UIManager.GetNextDepth(), typeof(IForward).IsAssignableFrom(typeof(U)));
		}
		else
		{
            UIManager.UpdateMaskLayerDepth();
		}
        return (U)(object)(UIManager.currentOpened=(UIBase)UIManager.Open<U>());
	}
    /// <summary>
    /// Works like the two-type form but replaces whatever the last Replace or Back opened. When
    /// nothing has been recorded yet, it just opens U.
    /// </summary>
    public static U Replace<U>() where U : UIBase
    {
        if(currentOpened!=null)
        {
            Add(currentOpened.GetType());
            UIManager.Close(currentOpened);
        }
        if (typeof(IModal).IsAssignableFrom(typeof(U)))
        {
            UIManager.SetMaskLayerDepth(UIManager.GetNextDepth(), typeof(IForward).IsAssignableFrom(typeof(U)));
        }
        else
        {
            UIManager.UpdateMaskLayerDepth();
        }
        return (U)(object)(UIManager.currentOpened = (UIBase)UIManager.Open<U>());
    }
     
    private static void BackClose<T>() where T : UIBase
    {
         UIManager.Close<T>();
    }
    private static T BackOpen<T>() where T : UIBase
    {
        return UIManager.Open<T>();
    }

    /// <summary>
    /// Reflection lets the generic Close and Open run with types known only at run time, so
    /// renaming BackClose or BackOpen breaks these lookups only when Back runs. ui is always closed
    /// and destroyed. If history is not empty, its newest type is popped and reopened; the method
    /// returns false when history is empty.
    /// </summary>
    public static bool Back(UIBase ui)
    {
        Type eventRunType = typeof(UIManager);
        eventRunType.GetMethod("BackClose",System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).MakeGenericMethod(ui.GetType()).Invoke(null, null);
        if (mPanelStack.Count>0)
        {
            Type eventRets = mPanelStack[mPanelStack.Count-1];
            mPanelStack.RemoveAt(mPanelStack.Count - 1);
            currentOpened = (UIBase)eventRunType.GetMethod("BackOpen", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).MakeGenericMethod(eventRets).Invoke(null, null);
            return true;
        }
        return false;      
    }
    public static void ClearBack()
    {
        mPanelStack.Clear();
    }
    public static void Toggle<T>() where T : UIBase
	{
		UIManager.Toggle<T>(true, false);
	}
	public static void Toggle<T>(bool destroy) where T : UIBase
	{
		UIManager.Toggle<T>(destroy, false);
	}
	/// <summary>
	/// Exist also finds panels closed with destroy false, which stay listed but inactive. For such
	/// a panel this branch closes it again instead of opening it.
	/// </summary>
	public static void Toggle<T>(bool destroy, bool unloadUnusedAssets) where T : UIBase
	{
		if (UIManager.Exist<T>())
		{
			UIManager.Close<T>(destroy, unloadUnusedAssets);
		}
		else
		{
			UIManager.Open<T>();
		}
	}

	public static bool OnTop<T>(params Type[] ignores) where T : UIBase
	{
		return UIManager.OnTop(UIManager.Get<T>(), ignores);
	}
	public static bool OnTop<T, I>() where T : UIBase
	{
		return UIManager.OnTop<T>(typeof(I));
	}
	public static bool OnTop<T, I1, I2>() where T : UIBase
	{
		return UIManager.OnTop<T>(typeof(I1), typeof(I2));
	}
	/// <summary>
	/// Returns false when Function.GetChindrenTransform finds an active "mask" transform under ui.
	/// Otherwise it walks down from the top of the list and reports whether the first panel whose
	/// exact type is not ignored is ui. Inactive panels are not skipped, and subclasses of an
	/// ignored type are not ignored.
	/// </summary>
	public static bool OnTop(UIBase ui, params Type[] ignores)
	{
		if (ui != null && UIManager.UIBaseList.Count > 0)
		{
			Transform chindrenTransform = Function.GetChindrenTransform("mask", ui.transform);
			if (chindrenTransform != null && chindrenTransform.gameObject.activeSelf)
			{
				return false;
			}
			int index = UIManager.UIBaseList.Count;
			while (--index >= 0)
			{
				UIBase panel = UIManager.UIBaseList[index];
				Type type = panel.GetType();
				bool ignored = false;
				for (int i = 0; i < ignores.Length; i++)
				{
					if (type == ignores[i])
					{
						ignored = true;
						break;
					}
				}
				if (!ignored)
				{
					return panel == ui;
				}
			}
		}
		return false;
	}
	public static void BringToTop(UIBase ui)
	{
		int index = UIManager.UIBaseList.IndexOf(ui);
		if (index >= 0)
		{
			UIManager.BringToTop(ui, index);
		}
	}

	/// <summary>
	/// Removes ui from its slot. If ui was active, every later panel, including inactive ones,
	/// drops by the steps ui used (two for a modal, one otherwise) and the mask is re-placed; ui is
	/// then appended with the next depth, as in Open. Example: ui at 101 with panels at 201 and 301
	/// above ends with those at 101 and 201 and ui at 301.
	/// </summary>
	private static void BringToTop(UIBase ui, int index)
	{
		bool isModal = ui is IModal;
		UIManager.UIBaseList.RemoveAt(index);
		if (ui.gameObject.activeSelf)
		{
			int bands = isModal ? (UIManager.UI_MAX_DEPTH * 2) : UIManager.UI_MAX_DEPTH;
			for (int i = index; i < UIManager.UIBaseList.Count; i++)
			{
				UIManager.UIBaseList[i].depth -= bands;
			}
			UIManager.UpdateMaskLayerDepth();
		}
		int depth = UIManager.GetNextDepth();
		if (isModal)
		{
			UIManager.SetMaskLayerDepth(depth, ui is IForward);
			depth += UIManager.UI_MAX_DEPTH;
		}
		ui.depth = depth;
		UIManager.UIBaseList.Add(ui);
		ui.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns the first listed panel assignable to T, active or not, so an instance of a subclass
	/// also matches. Returns null when there is none or when Root was not found.
	/// </summary>
	public static T Get<T>() where T : UIBase
	{
        if (UIManager.Root != null)
		{
			foreach (UIBase current in UIManager.UIBaseList)
			{
				if (current is T)
				{
					return current as T;
				}
			}
		}
		return default(T);
	}

	public static bool Exist<T>() where T : UIBase
	{
		return (UnityEngine.Object)UIManager.Get<T>() != null;
	}

	public static void Alert(string text)
	{
		UIManager.Alert(text, null, null, null);
	}

	public static void Alert(string text, string title)
	{
		UIManager.Alert(text, title, null, null);
	}
	public static void Alert(string text, Action callback)
	{
		UIManager.Alert(text, null, callback, null);
	}
	public static void Alert(string text, Action callback, string label)
	{
		UIManager.Alert(text, null, callback, label);
	}
	public static void Alert(string text, string title, Action callback)
	{
		UIManager.Alert(text, title, callback, null);
	}
	public static void Alert(string text, string title, Action callback, string label)
	{
		UIManager.Alert(text, title, callback, label, UIRichText.Direction.Center);
	}
	public static void Alert(string text, string title, Action callback, string label, UIRichText.Direction contentAlign)
	{
		UIManager.Alert(text, title, callback, label, contentAlign, 30);
	}
	public static void Alert(string text, string title, Action callback, string label, UIRichText.Direction contentAlign, int fontSize)
	{
		UIDialog uIDialog = UIManager.Open<UIDialog>();
		uIDialog.Alert(text, title, callback, label, contentAlign, fontSize);
	}

	public static void Confirm(string text)
	{
		UIManager.Confirm(text, null, null, null, null);
	}
	public static void Confirm(string text, string title)
	{
		UIManager.Confirm(text, title, null, null, null);
	}
	public static void Confirm(string text, Action<bool> callback)
	{
		UIManager.Confirm(text, null, callback, null, null);
	}
	public static void Confirm(string text, string title, Action<bool> callback)
	{
		UIManager.Confirm(text, title, callback, null, null);
	}
	public static void Confirm(string text, Action<bool> callback, string label1)
	{
		UIManager.Confirm(text, null, callback, label1, null);
	}
	public static void Confirm(string text, Action<bool> callback, string label1, string label2)
	{
		UIManager.Confirm(text, null, callback, label1, label2);
	}
	public static void Confirm(string text, string title, Action<bool> callback, string label1)
	{
		UIManager.Confirm(text, title, callback, label1, null);
	}
	public static void Confirm(string text, string title, Action<bool> callback, string label1, string label2)
	{
		UIManager.Confirm(text, title, callback, label1, label2, UIRichText.Direction.Center);
	}
	public static void Confirm(string text, string title, Action<bool> callback, string label1, string label2, UIRichText.Direction contentAlign)
	{
		UIManager.Confirm(text, title, callback, label1, label2, contentAlign, 30);
	}
	public static void Confirm(string text, string title, Action<bool> callback, string label1, string label2, UIRichText.Direction contentAlign, int fontSize)
	{
		UIDialog uIDialog = UIManager.Open<UIDialog>();
		uIDialog.Confirm(text, title, callback, label1, label2, contentAlign, fontSize);
	}

	public static void Message(string text, int interval = 3000)
	{
		UIManager.Popup(text, interval);
	}
	/// <summary>
	/// Builds a message from the prefab under Root with panel depth 10000, so it draws above the
	/// stacked panels. It is never added to the list, so Get, Close and CloseAll don't see it.
	/// </summary>
	public static void Popup(string text, int interval = 3000)
	{
		GameObject gameObject = Assets.Load("UI/UIPrefabs/UIDialogMessage", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		GameObject gameObject2 = NGUITools.AddChild(UIManager.Root, gameObject);
		gameObject2.hideFlags = HideFlags.NotEditable;
		UIPanel uIPanel = gameObject2.AddComponent<UIPanel>();
		uIPanel.depth = 10000;
		gameObject2.layer = gameObject.layer;
		Popup popup = gameObject2.AddComponent<Popup>();
		popup.Show(text, interval);
	}
    public static void Charge(Action<bool> callback)
    {
        Confirm("钻石不足，无法购买，是否进行充值？", "确认提示", callback,"充值", "取消", UIRichText.Direction.Center, 25);
    }

    /// <summary>
    /// On agreement, replaces T with the shop through Replace, so T is recorded in history and Back
    /// returns to it, and then opens the recharge page.
    /// </summary>
    public static void Charge<T>( ) where T : UIBase
    {
        Charge((bool result)=> {
            if(result)
            {
                UIManager.Replace<T, UIShop>().InitShopPage(ShopPage.SHOP_RECH);
            }
        });
    }
	/// <summary>
	/// Creates an inactive full-screen panel whose trigger collider catches clicks. With useTexture
	/// it also draws a black 2x2 texture stretched to the screen, at the given alpha but never
	/// below 0.01. Without it, a zero-size widget is added instead, which Lock reads back as the
	/// panel's UIWidget.
	/// </summary>
	private static Transform CreateMaskLayer(float alpha, bool useTexture = true)
	{
		Transform transform = NGUITools.AddChild<UIPanel>(UIManager.Root).transform;
		BoxCollider boxCollider = transform.gameObject.AddComponent<BoxCollider>();
		if (useTexture)
		{
			Color black = new Color(0f, 0f, 0f);
			Texture2D texture2D = new Texture2D(2, 2);
			texture2D.SetPixels(new Color[]{
				black, 
				black, 
				black, 
				black
			});
			texture2D.Apply();
			UITexture uITexture = transform.gameObject.AddComponent<UITexture>();
			uITexture.mainTexture = texture2D;
			uITexture.shader = Shader.Find("Unlit/Premultiplied Colored");
			uITexture.color = new Color(1f, 1f, 1f, Mathf.Max(alpha, 0.01f));
			uITexture.width = App.width;
			uITexture.height = App.height;
		}
		else
		{
			UIWidget uIWidget = transform.gameObject.AddComponent<UIWidget>();
			uIWidget.width = (uIWidget.height = 0);
		}
		boxCollider.size = new Vector3((float)App.width, (float)App.height);
		boxCollider.isTrigger = true;
		transform.gameObject.SetActive(false);
		transform.gameObject.name = "MaskLayer";
		transform.hideFlags = HideFlags.NotEditable;
		return transform;
	}
	/// <summary>
	/// A positive depth shows the single mask at that depth and moves it under the forward or
	/// normal anchor with the matching layer. Zero or a negative depth hides it.
	/// </summary>
	private static void SetMaskLayerDepth(int depth, bool forward)
	{
		if (depth > 0)
		{
			UIManager.maskLayer.gameObject.SetActive(true);
			UIManager.maskLayer.GetComponent<UIPanel>().depth = depth;
			UIManager.maskLayer.gameObject.layer =((forward) ? UIManager.Forward.gameObject.layer : UIManager.Root.gameObject.layer);
			UIManager.maskLayer.parent = (forward ? UIManager.Forward.transform : UIManager.Root.transform);
			return;
		}
		if (UIManager.maskLayer != null)
		{
			UIManager.maskLayer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Turns off EasyTouch input and shows an invisible full-screen blocker on the forward anchor;
	/// a tap on it runs the callback from the latest Lock. The blocker is created once and reused,
	/// and each call replaces the callback.
	/// </summary>
	public static void Lock(Callback callback = null)
	{
		EasyTouch.SetEnabled(false);
		if (UIManager.lockLayer == null)
		{
			UIManager.lockLayer = UIManager.CreateMaskLayer(0f, false);
			UIManager.lockLayer.gameObject.layer = UIManager.Forward.layer;
			UIManager.lockLayer.GetComponent<UIPanel>().depth = 0;
			UIManager.lockLayer.GetComponent<UIWidget>().depth = 2147483646;
			UIEventListener.Get(UIManager.lockLayer.gameObject).onClick = new UIEventListener.VoidDelegate(UIManager.LockCallback);
		}
		UIManager.lockCallback = callback;
		UIManager.Forward.transform.parent.gameObject.SetActive(true);
		UIManager.lockLayer.parent = UIManager.Forward.transform;
		UIManager.lockLayer.gameObject.SetActive(true);
	}

	private static void LockCallback(GameObject go)
	{
		if (UIManager.lockCallback!=null)
		{
			UIManager.lockCallback();
		}
	}

	/// <summary>
	/// The blocker is kept for the next Lock. Without an earlier Lock, this only turns EasyTouch
	/// back on.
	/// </summary>
	public static void Unlock()
	{
		EasyTouch.SetEnabled(true);
		UIManager.lockCallback = null;
		if (UIManager.lockLayer != null)
		{
			UIManager.lockLayer.gameObject.SetActive(false);
		}
	}

	public static bool IsLocked()
	{
		return UIManager.lockLayer != null && UIManager.lockLayer.gameObject.activeSelf;
	}
	/// <summary>
	/// Puts the mask one step under the topmost active modal, or hides it when none is active.
	/// Example: a top modal at 301 puts the mask at 201.
	/// </summary>
	private static void UpdateMaskLayerDepth()
	{
		int i = UIManager.UIBaseList.Count - 1;
		while (i >= 0)
		{
			UIBase uIBase = UIManager.UIBaseList[i];
			if (uIBase is IModal && uIBase.gameObject.activeSelf)
			{
				UIManager.SetMaskLayerDepth(uIBase.depth - UIManager.UI_MAX_DEPTH, uIBase is IForward);
				return;
			}
			i--;
		}
		UIManager.maskLayer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each call adds another TextCounter to the label's object. iTween then sends that object the
	/// "onupdate" and "oncomplete" messages while tweening from `from` to `to` over `time` seconds.
	/// </summary>
	public static void StartTextCounter(UIRichText richText, int from, int to, Action<int> intervalCallBack = null, Action finishCallBack = null, string prefix = "{0}", float time = 1f)
	{
		TextCounter textCounter = richText.gameObject.AddComponent<TextCounter>();
		textCounter.init(intervalCallBack, finishCallBack, prefix);
		iTween.ValueTo(richText.gameObject, iTween.Hash(new object[]{
			"from", 
			from, 
			"to", 
			to, 
			"time", 
			time, 
			"onupdate", 
			"onupdate", 
			"oncomplete", 
			"oncomplete"
		}));
	}

	public static void UpgradeEffect(UIUpgradeEffect.EffectStyle style, UIUpgradeEffect.EffectText text, string tip = "", Action callback = null)
	{
		UIUpgradeEffect uIUpgradeEffect = UIManager.Open<UIUpgradeEffect>();
		uIUpgradeEffect.ShowEffect(style, text, tip, callback);
	}
}
