// Stand-in for NGUI's UIImageButton: a button whose sprite changes with its state (the game only
// listens for its clicks, through UIEventListener).
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
