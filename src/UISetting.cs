/*
 * Settings dialog that toggles music, sound and frame rate, all stored in PlayerPrefs, and opens
 * the account, notice and redeem screens. Music and Audio hold 1 for on and 0 for off and default
 * to on. Each toggle flips the stored value, notifies AudioManager, and shows its indicator only
 * when on. Fps alternates between 30 and 60 and is applied through RefreshFps.
 */
using UnityEngine;

public class UISetting : BaseUISetting, IModal {
	protected override void Initialite () {
        base.Initialite(HomeButtonType.HOME, null);
        mBtnUserCenter.text = "切换账号";
        mMusic.gameObject.SetActive(PlayerPrefs.GetInt("Music", 1) == 1);
        mAudio.gameObject.SetActive(PlayerPrefs.GetInt("Audio", 1) == 1);
        RefreshFps();
	}

	protected override void ButtonClickHandler (GameObject go) {
		if (go == mMusicBtn.gameObject) {
            // Any stored value other than 1 counts as off, so this click turns it on.
            if (PlayerPrefs.GetInt("Music", 1) == 1) {
                PlayerPrefs.SetInt("Music", 0);
            }
            else {
                PlayerPrefs.SetInt("Music", 1);
            }
            // Called after PlayerPrefs changes so that AudioManager can pick up the new setting.
            AudioManager.MuteChanged();
            mMusic.gameObject.SetActive(PlayerPrefs.GetInt("Music", 1) == 1);
        }else if (go == mAudioBtn.gameObject) {
            if (PlayerPrefs.GetInt("Audio", 1) == 1) {
                PlayerPrefs.SetInt("Audio", 0);
            }
            else {
                PlayerPrefs.SetInt("Audio", 1);
            }
            AudioManager.MuteChanged();
            mAudio.gameObject.SetActive(PlayerPrefs.GetInt("Audio", 1) == 1);
        }else if (go == mBattery.gameObject) {
            // A stored 30 becomes 60, and any other value, including a default that is neither,
            // becomes 30.
            int fps = PlayerPrefs.GetInt("Fps", App.DefaultFPS);
            if (fps == 30) {
                fps = 60;
            }
            else {
                fps = 30;
            }
            PlayerPrefs.SetInt("Fps", fps);
            RefreshFps();
        }
        else if (go == mReturnBtn.gameObject) {
            Global.LogoutAndReturnToMain(false);
        }
        else if (go == mSystemBtn.gameObject) {
            // Replace swaps this dialog for UINotice instead of stacking one on top of the other.
            UIManager.Replace<UISetting, UINotice>();
        }
        else if (go == mBtnUserCenter.gameObject) {
            SDK.TryShowUserCenter();
        }
        else if (go == mExchangeCodeBtn.gameObject) {
            UIManager.Open<UIExchangeCode>();
        }
	}

    /// <summary>
    /// Applies the stored rate to Application.targetFrameRate, and shows mBatter only when the rate
    /// is 30.
    /// </summary>
    private void RefreshFps() {
        int fps = PlayerPrefs.GetInt("Fps", App.DefaultFPS);
        mBatter.gameObject.SetActive(fps == 30);
        Application.targetFrameRate = fps;
    }
}
