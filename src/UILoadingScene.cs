/*
 * Scene-loading UI that adds nothing to its base class.
 */
using UnityEngine;

public class UILoadingScene : BaseUILoadingScene
{
}
