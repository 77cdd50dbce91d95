/*
 * Shows a revenge dialog for a chip another player took. UIFormula opens it and calls Init at
 * once, and Start later reads the stored ChipInfo to show the enemy hero and the chip name in its
 * quality colour. OK starts the ore battle; any other button just closes the dialog.
 */
using UnityEngine;

public class UIFormulaRevenge : BaseUIFormulaRevenge, IModal
{   
    private UIFormula.ChipInfo mChipInfo;
    private int mFormulaId;
    private int mChipId;

    void Start()
    {
        mIconBox.SetIcon(ItemType.Hero, mChipInfo.heroId);
        mTxtName.text = string.Format("LV.{0}\n{1}", mChipInfo.userLevel, mChipInfo.userName);

        string[] info = DataBase.SelectWhere("FormulaPieces", mChipInfo.entryId);
        mTxtContent.text = string.Format("该玩家成功抢夺了您的<font color='#{0}'>{1}</font>。是否对该玩家进行复仇？"
            , Global.GetQualityHexColor(int.Parse(info[DB.FORMULAPIECES_COLOR]))
            , info[DB.FORMULAPIECES_NM]
            );
    }

    public void Init(UIFormula.ChipInfo chipInfo, int formulaId, int chipId)
    {
        mChipInfo = chipInfo;
        mFormulaId = formulaId;
        mChipId = chipId;
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (mBtnOk.gameObject == go)
        {
            BattleEntrance.EntraceOre(mFormulaId, mChipInfo.userId, mChipId, mChipInfo.userName, ()=> 
            {
                UIManager.Close(this);
                // Once the battle starts, its callback closes both this dialog and UIFormula.
                UIManager.Close<UIFormula>();
            });
            return;
        }
        UIManager.Close(this);
        return;
    }
}
