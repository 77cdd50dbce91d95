// Stand-in for NGUI's UIAtlas: the sprite sheet a UISprite names its sprite in (loaded as an asset; holds no pixels).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
