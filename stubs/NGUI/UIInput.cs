// Stand-in for NGUI's UIInput: a text field keeping its value; the console's "type" command types into it.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] private string mValue = "";

	/// <summary>Longest value a player can type; 0 means no limit.</summary>
	public int characterLimit = 0;

	/// <summary>Run when the player confirms the text (the keyboard's Done / Enter).</summary>
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[System.NonSerialized] private bool mSelected;

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}

	/// <summary>Whether the field has the keyboard focus.</summary>
	public bool isSelected
	{
		get { return mSelected; }
		set
		{
			mSelected = value;
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	/// <summary>What typing does: the field takes the focus, gets the text (cut to the limit), and Done submits it.</summary>
	internal void Type(string text)
	{
		isSelected = true;
		if (text == null) text = "";
		if (characterLimit > 0 && text.Length > characterLimit) text = text.Substring(0, characterLimit);
		mValue = text;
		EventDelegate.Execute(onSubmit);
		isSelected = false;
	}
}
