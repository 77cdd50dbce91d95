/*
 * Passes clicks, drags and presses on a list item to the enclosing loop draggable panel, so the
 * item can react to clicks while the panel still scrolls.
 */
using UnityEngine;

/// <summary>
/// 点击（或上下拖动20像素）这个脚本生成的UI，可以触发一些事件，如UIButton的OnClick，但是不会影响位于下方的滚动区域的滚动事件。
/// </summary>

[AddComponentMenu("NGUI/Controls/Clickable")]
public class UIClickable : MonoBehaviour
{
	[HideInInspector]public UILoopDraggablePanelContents contents;
	
	void Start()
	{
		// If contents is not assigned, it is taken from the nearest parent at Start.
		if(contents == null)
			contents = NGUITools.FindInParents<UILoopDraggablePanelContents>(gameObject);
	}
	
	// 事件通常都会同时发给 UILoopDraggablePanelContents，所以只需要处理拖动的情况就好了。
	void OnClick()
	{
		UIEventListener listener = UIEventListener.Get(gameObject);
		if(listener != null && listener.onClick != null)
		{
			listener.onClick(gameObject);
		}

		if(contents.draggablePanel.onContentClick != null)
			contents.draggablePanel.onContentClick(contents.draggablePanel, contents.gameObject, gameObject);
	}
	
	void OnDrag(Vector2 delta)
	{
		// Drag and press are forwarded unchanged, so the panel's scrolling keeps working when the
		// touch starts on this item.
		contents.draggablePanel.Drag();
	}
	
	void OnPress(bool pressed)
	{
		contents.draggablePanel.Press(pressed);
	}
}
