/*
 * Stretches this object's widget to the App.width by App.height screen size on Start, so it covers
 * the view and blocks touches.
 */
using UnityEngine;

/// <summary>
/// NGUI 的遮罩层 用以屏蔽触碰
/// </summary>
public class UIMaskLayer : MonoBehaviour
{
    void Start()
    {
        UIWidget sprite = GetComponent<UIWidget>();
        if (sprite != null)
        {
            sprite.width = App.width;
            sprite.height = App.height;
        }
    }

}
