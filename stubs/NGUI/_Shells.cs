// Temporary shells: each is removed when its real stand-in is written.
public class UIRichText : UnityEngine.MonoBehaviour { public enum Direction { Center } } public class UISprite : UnityEngine.MonoBehaviour {} public class UILabel : UnityEngine.MonoBehaviour {} public class UIPanel : UnityEngine.MonoBehaviour {}
public class UITexture : UnityEngine.MonoBehaviour {} public class UIInput : UnityEngine.MonoBehaviour {} public class UIEventListener : UnityEngine.MonoBehaviour { public delegate void VoidDelegate(UnityEngine.GameObject go); } public class UIAtlas : UnityEngine.MonoBehaviour {}
public class UIScrollBar : UnityEngine.MonoBehaviour {} public class UIWidgetContainer : UnityEngine.MonoBehaviour {} public class UIRoot : UnityEngine.MonoBehaviour {} public class UIImageButton : UnityEngine.MonoBehaviour {}
public class TweenScale : UnityEngine.MonoBehaviour {} public class BetterList<T> {}
public class UIWidget : UnityEngine.MonoBehaviour {}
