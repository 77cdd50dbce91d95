/*
 * Modal that lists the three skills of transformer t. Init must set t before Start runs, because
 * Start reads it. Each skill row is created under the scroll view and placed below the last one by
 * keeping a running negative height.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public class UITransformerSkillInfo : BaseUITransformerSkillInfo, IForward, IModal {
	public Transformer t;
    /// <summary>
    /// Running y offset of the next row; it starts at 0 and only decreases.
    /// </summary>
    private float height = 0;

	protected override void Initialite() {
		base.Initialite();
        // Auto-select is turned on while this modal is open and off again in Terminate.
        EasyTouch.SetEnableAutoSelect(true);
    }

	protected override void Terminate() {
        EasyTouch.SetEnableAutoSelect(false);
		base.Terminate();
	}

	public void Init(Transformer t) {
		this.t = t;
	}

	protected override void ButtonClickHandler(GameObject go) {
		if (go == mBtnCancel.gameObject) {
			UIManager.Close(this);
		}
	}

	private void Start() {
		// The second argument is the level passed to DescName for the unlock text.
		AddSkill(0, 0, t.SkillId1, true);
		AddSkill(1, 10, t.SkillId2);
		AddSkill(2, 20, t.SkillId3);
	}

	private void AddSkill(int index, int lv, int skillId, bool isFirst = false) {
		// Skill row columns used: 8 is the icon, 5 the name, 6 the description.
		string[] skillInfo = DataBase.SelectWhere("Skill", skillId);
		string icon = skillInfo[8];
		string name = skillInfo[5];
		string desc = string.Format("技能效果:{0}", skillInfo[6]);

		bool flag = false;

		// Index 0 is the innate skill. Any later skill is grayed out once its index exceeds
		// GetStarMaxTransformCount, and it is shown as form index+1.
		if (index != 0) {
			if (index <= t.GetStarMaxTransformCount()) {
				flag = false;
				desc += "<br/>" + string.Format("<font color='#00ff00'>触发条件:内核等级达到{0},第{1}形态可释放</font>", Transformer.DescName(lv, 3), index + 1 );
			} else {
				flag = true;
				desc += "<br/>" + string.Format("<font color='#FF6934'><effect style='outline' color='#693421'>触发条件:内核等级达到{0},第{1}形态可释放</effect></font>", Transformer.DescName(lv, 3), index + 1 );
			}
		} else {
			flag = false;
			desc += "<br/>" + string.Format("<font color='#00ff00'><effect style='outline' color='#693421'>触发条件:天生,第1形态可释放</effect></font>");
		}

		AddCell(UIIconBox.IconType.SKILL, icon, name, desc, isFirst, flag);
	}

	private void AddCell(UIIconBox.IconType iconType, string icon, string name, string desc, bool isFirst = false, bool gray = false) {
		GameObject cell = Object.Instantiate(Assets.Load("UI/UIPrefabs/UIHeroSkillInfo_Cell", typeof(GameObject), Global.AssetBundleUI) as GameObject) as GameObject;
		Transform cellTransform = cell.transform;
		Vector3 pos = cellTransform.localPosition;
		Vector3 scale = cellTransform.localScale;
		Vector3 angle = cellTransform.localEulerAngles;
		// The local values are saved and restored because assigning a parent keeps the world pose.
		cellTransform.parent = mScrollView.transform;
		cellTransform.localPosition = pos;
		cellTransform.localScale = scale;
		cellTransform.localEulerAngles = angle;
		NGUITools.SetLayer(cell, gameObject.layer);
		
		UIIconBox iconBox = cell.GetComponentInChildren<UIIconBox>();
		UIRichText txtName = ObjectUtil.Find("txtName", cell).GetComponent<UIRichText>();
		UIRichText txtDesc = ObjectUtil.Find("txtDesc", cell).GetComponent<UIRichText>();
		GameObject split = ObjectUtil.Find("split", cell);

		iconBox.SetIcon(iconType, icon, 0, string.Empty);
		txtName.text = name;
		txtDesc.text = desc;

		if (isFirst)
			split.gameObject.SetActive(false);

		if (gray)
			Function.SetGray(iconBox.gameObject, true);

		// The height is negative and at most -120. A description at y -40 with text height 100
		// gives -165.
		float cellHeight = Mathf.Min(txtDesc.transform.localPosition.y - txtDesc.GetTextHeight() - 25, -120);
        pos = cell.transform.localPosition;
        pos.y = height;
        cell.transform.localPosition = pos;

		// Centering at half the height makes the collider reach from the row's top downward over
		// its whole 710-unit width.
		BoxCollider b = cell.AddComponent<BoxCollider>();
        b.size = new Vector3(710, cellHeight);
        b.center = new Vector3(0, cellHeight / 2);
        height += cellHeight;
	}
}
