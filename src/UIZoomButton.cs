/*
 * Press feedback for an NGUI-style button: pressing scales the object up over a short tween and
 * plays a sound, and releasing scales it back. The width and height setters keep the sprite and
 * the BoxCollider the same size, so the hit area follows the visual. Setting disabled greys the
 * object through Function.SetGray, switches the collider and selects the invalid sound for
 * presses.
 */
using UnityEngine;

public class UIZoomButton : MonoBehaviour {
    public UISprite sprite;
    public UIRichText label;
    private bool mDisabled;
    public string soundName = "UI_SoundNormal1000";
    public string invalidSoundName = "UI_SoundNormal12";
	/// <summary>
	/// Shared by every instance; release always tweens to Vector3.one, so any other starting scale
	/// is lost after the first press.
	/// </summary>
	private static Vector3 pressedScale = new Vector3(1.1f, 1.1f, 1.1f);

	private static float duration = 0.1f;


    public int width {
        get {
            return sprite == null ? 0 : sprite.width;
        }
        set {
            if (sprite != null && sprite.width != value) {
                sprite.width = value;
            }

            // The collider is resized even when sprite is null, so the hit area can differ from
            // the getter's 0.
            BoxCollider col = GetComponent<BoxCollider>();
            if (col != null) {
                Vector2 v = col.size;
                v.x = value;
                col.size = v;
            }
        }
    }

    public int height {
        get {
            return sprite == null ? 0 : sprite.height;
        }
        set {
            if (sprite != null && sprite.height != value) {
                sprite.height = value;
            }

            BoxCollider col = GetComponent<BoxCollider>();
            if (col != null) {
                Vector2 v = col.size;
                v.y = value;
                col.size = v;
            }
        }
    }

    public string text {
        get {
            return label == null ? null : label.text;
        }
        set {
            if (label != null && label.text != value) {
                label.text = value;
            }
        }
    }

    public bool disabled {
        get {
            return mDisabled;
        }
        set {
            // Only a real change runs SetGray and the collider toggle, so repeated sets cost
            // nothing.
            if (mDisabled != value) {
                mDisabled = value;
                Function.SetGray(gameObject, value);
				Collider col = collider;
                if (col != null) {
                    col.enabled = !mDisabled;
                }
            }
        }
    }

    void OnPress(bool isPressed) {
        if (!mDisabled)
        {
			TweenScale.Begin(gameObject, duration, isPressed ? pressedScale : Vector3.one);
            // Sound plays on press only, never on release; a null or empty name skips it.
            if (isPressed && (!string.IsNullOrEmpty(soundName)))
            {
                AudioManager.PlaySound(soundName);
            }
        }
        else
        {
            if (isPressed && (!string.IsNullOrEmpty(invalidSoundName)))
            {
                AudioManager.PlaySound(invalidSoundName);
            }
        }
    }
}
