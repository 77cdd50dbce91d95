/*
 * Popup opened by UIArena after a grade rise. It shows SportsLV columns 5 to 8 and the level text
 * for grade - 1 on the left and the current grade on the right, and the OK button closes it.
 */
using UnityEngine;

public class UIArenaLevel : BaseUIArenaLevel, IForward, IModal {

	protected override void Initialite ()
	{
		base.Initialite ();

        int arenaLevel = Global.Player.AreanInfo.grade;
        int lastArenaLevel = arenaLevel - 1;

        //读取攻击属性
        mLeftAttack.text = DataBase.SelectWhere("SportsLV", 5, lastArenaLevel);
        mLeftBroken.text = DataBase.SelectWhere("SportsLV", 6, lastArenaLevel);
        mLeftDefense.text = DataBase.SelectWhere("SportsLV", 7, lastArenaLevel);
        mLeftHp.text = DataBase.SelectWhere("SportsLV", 8, lastArenaLevel);

        mRightAttack.text = DataBase.SelectWhere("SportsLV", 5, arenaLevel);
        mRightBroken.text = DataBase.SelectWhere("SportsLV", 6, arenaLevel);
        mRightDefense.text = DataBase.SelectWhere("SportsLV", 7, arenaLevel);
        mRightHp.text = DataBase.SelectWhere("SportsLV", 8, arenaLevel);

        mLeftLevel.text = DataBase.SelectWhere("SportsLV", 1, lastArenaLevel);
        mCurrentLevel.text= mRightLevel.text = DataBase.SelectWhere("SportsLV", 1, arenaLevel);
    }

	protected override void ButtonClickHandler (GameObject go)
	{
		base.ButtonClickHandler (go);

        if (go == this.mBtnOk.gameObject)
        {
            UIManager.Close(this);
        }
    }
}
