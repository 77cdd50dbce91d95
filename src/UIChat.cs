/*
 * Full chat window that sets up its chat box and, on the home button, swaps back to the homeworld
 * menu or just closes over a battle instead of going home.
 */
using UnityEngine;

public class UIChat : BaseUIChat, IModal
{
	public void Init(bool isBattle)
	{
		Init(isBattle, false, null);
	}

	public void Init(bool isBattle, bool isUserChannel, string toUserName)
	{
		Initialite(HomeButtonType.BACK);

		mUIChatBox.Init(isUserChannel, toUserName, this);
		if (isBattle)
		{
			mUIChatBox.DisabledIconClick = true;
		}
	}

	protected override void Initialite() { }

	protected override bool IsReadyToHome()
	{
		if (UIManager.Exist<UIHomeworldMenu>())
		{
			UIManager.Replace<UIChat, UIHomeworldMenu>();
			return false;
		}
		else if (UIManager.Exist<UIBattle>())
		{
			UIManager.Close(this);
			return false;
		}
		return true;
	}
}
