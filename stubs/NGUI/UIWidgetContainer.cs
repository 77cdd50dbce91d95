// Stand-in for NGUI's UIWidgetContainer: the base of components that hold widgets (the game's UIComponent).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
