/*
 * Chat list for either the world channel or a whisper conversation with one named user. Init
 * replays stored messages through AddMessage's channel filter, and later messages arrive through
 * the CHAT_TELL listener. Update runs a ten-second world send cooldown from the static
 * lastSendTime. OnContentUpdate lays out each cell as a left or right bubble. Selecting a cell
 * shows its copy button for three seconds; StopTask and HideButton share fadingMessage to keep one
 * button visible.
 */
using System.Collections;
using UnityEngine;

public class UIChatBox : BaseUIChatBox
{
	public bool DisabledIconClick = false;

	private bool isUserChannel;
	/// <summary>
	/// Static, so the world cooldown survives closing and reopening the box.
	/// </summary>
	public static int lastSendTime = 0;
	private bool inCountdown = false;
	private string toUserName;
	private ChatMessage fadingMessage;

	protected override void Initialite()
	{
		base.Initialite();

		mHttp.AddEventListener(Protocol.CHAT_TELL, HttpRequestEventHandler);
		mInput.characterLimit = 40;
	}

	protected override void Terminate()
	{
		// Removes the listener added in Initialite and hides any visible copy button before
		// teardown.
		mHttp.RemoveEventListener(Protocol.CHAT_TELL, HttpRequestEventHandler);
		StopTask();

		base.Terminate();
	}

	private UIBase parent;

	public void Init(bool isUserChannel, string toUserName, UIBase parent)
	{
		this.isUserChannel = isUserChannel;
		this.toUserName = toUserName;
		this.parent = parent;
		// Replays every stored message without scrolling, then jumps once to the last entry.
		foreach (ChatMessage message in Global.Player.ChatMessages)
		{
			AddMessage(message, false);
		}
		if (mList.datasCount > 1)
		{
			mList.gotoData(mList.datasCount - 1);
		}
	}

	private void Update()
	{
		if (!isUserChannel && lastSendTime > 0)
		{
			// Example: sent at 100, now 103 gives time 3 and shows 8秒; time 10 shows 1秒, and at 11
			// the label clears and sending is allowed again.
			int time = Now.Seconds - lastSendTime;
			if (time < 11)
			{
				int countdown = 11 - time;
				countdown = countdown > 10 ? 10 : countdown;
				countdown = countdown < 0 ? 0 : countdown;
				mCountdownLabel.text = countdown + "秒";
				inCountdown = true;
			}
			else
			{
				mCountdownLabel.text = string.Empty;
				inCountdown = false;
			}
		}

		// In the whisper channel inCountdown is never set, so only an empty input disables the
		// button.
		mSendButton.disabled = inCountdown || string.IsNullOrEmpty(mInput.value);
	}

	/// <summary>
	/// A whisper box keeps USER messages sent by or to toUserName; a world box keeps WORLD
	/// messages; everything else, including ALLIANCE, is dropped.
	/// </summary>
	public void AddMessage(ChatMessage message, bool gotoData)
	{
		if (isUserChannel && message.channel == ChatMessage.Channel.USER)
		{
			if (message.name == toUserName || message.toName == toUserName)
			{
				mList.addData(message);
				if (gotoData)
				{
					mList.gotoData(message);
				}
			}
		}
		if (!isUserChannel && message.channel == ChatMessage.Channel.WORLD)
		{
			mList.addData(message);
			if (gotoData)
			{
				mList.gotoData(message);
			}
		}
	}

	public void AddSystemMessage(string text, bool gotoData)
	{
		// A default message has id 0, which OnContentUpdate renders as a red system line.
		ChatMessage message = new ChatMessage();
		message.content = text;
		mList.addData(message);
		if (gotoData)
		{
			mList.gotoData(message);
		}
	}

	public void Clear()
	{
		mList.clearDatas(false);
	}

	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		if (e.Type == Protocol.CHAT_TELL)
		{
			AddMessage(new ChatMessage((e as HttpRequestEvent).data as Hashtable), true);
		}
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == mSendButton.gameObject)
		{
			// Returns before clearing the input, so the typed text stays when the socket is down.
			if (!mHttp.IsSocketConnected())
			{
				UIManager.Popup("与聊天服务器断开连接，请稍后再试", 1500);
				return;
			}

			// Whispers pass 0 and the partner's name; world chat passes 1 with the player's own
			// name and starts the cooldown.
			if (isUserChannel)
			{
				mHttp.Request(Protocol.PackChatSay(0, toUserName, mInput.value));
			}
			else
			{
				mHttp.Request(Protocol.PackChatSay(1, Global.Player.Name, mInput.value));
				mSendButton.disabled = true;
				lastSendTime = Now.Seconds;
			}

			mInput.value = string.Empty;
		}
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		ChatMessage message = mList.getData(go) as ChatMessage;
		PanelList.Cell cell = PanelList.Get(go);
		if (message != null)
		{
			// id above 0 marks a player line; an icon above 1 reads columns 3 and 6 of that Hero
			// row for the icon and its type.
			if (message.id > 0)
			{
				if (message.icon > 1)
				{
					string icon = DataBase.SelectWhere("Hero", 3, message.icon);
					string type = DataBase.SelectWhere("Hero", 6, message.icon);
					cell.IconBox.SetIcon(UIIconBox.IconType.HERO, icon, int.Parse(type), string.Empty);
				}
				else
				{
					cell.IconBox.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty);
				}

				// VIP level comes from the player's own level, else from the friend record, else
				// from the value sent with the message.
				int vip = message.vip;
				if (message.id == Global.Player.Id)
				{
					vip = Global.Player.VipLevel;
				}
				else if (Global.Player.Friends.ContainsKey(message.id))
				{
					Friend friend = Global.Player.Friends[message.id];
					vip = friend.vip;
				}

				cell.ContentLabel.fontColor = Color.black;
				if (vip > 0)
				{
					cell.ContentLabel.htmlMode = true;
					// Player text is escaped because htmlMode would otherwise read < and & in
					// names or content as markup.
					cell.ContentLabel.text = "<font color='#ff2a00'>" + EscapeMarkup(message.name) + "</font>：" + EscapeMarkup(message.content);
				}
				else
				{
					cell.ContentLabel.htmlMode = false;
					cell.ContentLabel.text = message.name + "：" + message.content;
				}
			}
			else
			{
				cell.IconBox.SetIcon(UIIconBox.IconType.SYSTEM, string.Empty, 0, string.Empty);
				cell.ContentLabel.fontColor = Color.red;
				cell.ContentLabel.text = "【系统】" + message.content;
			}

			// Bubble width is text width plus 50. Other senders sit on the left; the player's own
			// lines are mirrored right by flipping the background's x scale and negating the copy
			// button offset. Sender is compared by name, not id.
			cell.Background.width = cell.ContentLabel.GetTextWidth() + 50;
			if (message.name != Global.Player.Name)
			{
				cell.IconBox.transform.localPosition = new Vector3(-390, 2, 0);
				cell.Background.transform.localPosition = new Vector3(-340, 0, 0);
				cell.Background.transform.localScale = new Vector3(1, 1, 1);
				cell.ContentLabel.pivot = UIRichText.Direction.Left;
				cell.ContentLabel.transform.localPosition = new Vector3(-310, 0, 0);
				cell.CopyButton.transform.localPosition = new Vector3(cell.Background.width - 270, 0, 0);
			}
			else
			{
				cell.IconBox.transform.localPosition = new Vector3(390, 2, 0);
				cell.Background.transform.localPosition = new Vector3(350, 0, 0);
				cell.Background.transform.localScale = new Vector3(-1, 1, 1);
				cell.ContentLabel.pivot = UIRichText.Direction.Right;
				cell.ContentLabel.transform.localPosition = new Vector3(310, 0, 0);
				cell.CopyButton.transform.localPosition = new Vector3(270 - cell.Background.width, 0, 0);
			}
		}
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		ChatMessage message = mList.getData(go) as ChatMessage;
		PanelList.Cell cell = PanelList.Get(go);
		// Hides the previously shown copy button first, then shows this one and hides it again
		// after 3000 ms.
		StopTask();
		fadingMessage = message;
		fadingMessage.copyActived = true;
		panel.refresh();
		TaskManager.Timeout(HideButton, 3000);
	}

	protected override void OnContentClick(UILoopDraggablePanel dragPanel, GameObject go, GameObject target)
	{
		ChatMessage message = mList.getData(go) as ChatMessage;
		PanelList.Cell cell = PanelList.Get(go);

		if (message != null)
		{
			if (target == cell.IconBox.gameObject)
			{
				// Icon clicks open the sender's homeworld, except in battle, for system lines, or
				// for the player's own lines.
				if (!DisabledIconClick && message != null && message.id > 0 && message.id != Global.Player.Id)
				{
					if (parent != null)
					{
						UIManager.Close(parent);
					}
					UIManager.Open<UIRoleHomeworld>().Visit(message.id);
				}
			}
			else if (target == cell.CopyButton.gameObject)
			{
				SDK.SetClipboardData(message.content);
			}
		}
	}

	/// <summary>
	/// Cancels the pending timeout and hides the button immediately; does nothing when no message
	/// is showing its button.
	/// </summary>
	private void StopTask()
	{
		if (fadingMessage != null)
		{
			TaskManager.Remove(HideButton);
			HideButton();
			fadingMessage = null;
		}
	}

	private void HideButton()
	{
		if (fadingMessage != null)
		{
			fadingMessage.copyActived = false;
			mList.refresh();
		}
	}

	private static string EscapeMarkup(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		// Example: a<b&c becomes a&lt;b&amp;c; & is replaced first so the entities added
		// afterwards are not escaped twice.
		return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
	}
}
