/*
 * Homeworld chat strip that shows the latest world message for 30 seconds and opens the full chat
 * window. The chat window replaces the dungeon or homeworld menu when one of them is open. It
 * subscribes to the player's onChat event in Initialite, and unsubscribes and cancels the pending
 * hide in Terminate.
 */
using UnityEngine;

public class UIChatHomeworld : BaseUIChatHomeworld
{
	public bool isBattle = false;

	/// <summary>
	/// Example: 25-character content keeps its first 20 characters plus "..."; id 0 gets the system
	/// prefix and no name.
	/// </summary>
	public static string GetWorldMessage(ChatMessage message)
	{
		string content = message.content;
		if (content.Length > 20)
		{
			content = content.Substring(0, 20) + "...";
		}
		if (message.id == 0)
		{
			return "【系统】：" + content;
		}
		return "【世界】" + message.name + "：" + content;
	}

	protected override void Initialite()
	{
		base.Initialite();

		Global.Player.onChat += onChat;
	}

	protected override void Terminate()
	{
		Global.Player.onChat -= onChat;
		TaskManager.Remove(HideText);

		base.Terminate();
	}

	public void Init(bool isBattle)
	{
		this.isBattle = isBattle;
	}
	
	protected void onChat(ChatMessage message)
	{
		if (message.channel == ChatMessage.Channel.WORLD)
		{
			mMessageLabel.text = GetWorldMessage(message);
			// Removing first restarts the timer, so each new world message stays the full 30000
			// ms.
			TaskManager.Remove(HideText);
			TaskManager.Timeout(HideText, 30000);
		}
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == mChatButton.gameObject)
		{
			if (UIManager.Exist<UIDungeon>())
			{
				UIManager.Replace<UIDungeon, UIChat>().Init(isBattle);
			}
			else if (UIManager.Exist<UIHomeworldMenu>())
			{
				UIManager.Replace<UIHomeworldMenu, UIChat>(false).Init(isBattle);
			}
			else
			{
				UIManager.Open<UIChat>().Init(isBattle);
			}
		}
	}

	protected void HideText()
	{
		mMessageLabel.text = string.Empty;
	}
}
