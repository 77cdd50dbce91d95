using UnityEngine;

/// <summary>
/// Totem detail template (the TempTotemInfo node of the totem tips pop-up): quality icon, level,
/// name, the model and up to five bonus rows, shown the same way as the selected totem on the
/// totem screen. A null totem hides the details and blanks the rows.
/// </summary>
public class UITotemInfo : BaseTempTotemInfo
{
	private Totem mTotem;

	public void Init(Totem totem)
	{
		mTotem = totem;

		bool hasTotem = totem != null;
		mIconSelectItem.gameObject.SetActive(hasTotem);
		mTxtItemLevel.gameObject.SetActive(hasTotem);
		mTxtItemName.gameObject.SetActive(hasTotem);
		mPointTotem.gameObject.SetActive(hasTotem);

		UIRichText[] names = new UIRichText[] { mTxtName0, mTxtName1, mTxtName2, mTxtName3, mTxtName4 };
		UIRichText[] values = new UIRichText[] { mTxtValue0, mTxtValue1, mTxtValue2, mTxtValue3, mTxtValue4 };

		if (!hasTotem)
		{
			for (int i = 0; i < names.Length; i++)
			{
				names[i].text = values[i].text = string.Empty;
			}
			return;
		}

		// Same model placement as the totem screen: rotated and scaled by 1000 to fit the point.
		mPointTotem.modelPath = mTotem.ModelName;
		mPointTotem.SetModelTransform(new Vector3(-90, 180, 0), Vector3.one * 1000);

		mIconSelectItem.SetIcon(UIIconBox.IconType.ITEM, mTotem.Quality);
		mTxtTip.text = string.Empty;
		mTxtItemLevel.text = "Lv " + mTotem.Level;
		mTxtItemName.text = mTotem.Name;

		// Another player's totem may carry fewer bonuses than rows; the extra rows stay blank.
		for (int i = 0; i < names.Length; i++)
		{
			if (i < mTotem.effectList.Count)
			{
				names[i].text = mTotem.effectList[i].name;
				values[i].text = "+" + mTotem.effectList[i].value;
			}
			else
			{
				names[i].text = values[i].text = string.Empty;
			}
		}
	}
}
