// Temporary shells: each is removed when its real class is written.
public interface IModal {} public interface IFix {} public interface IForward {} public interface ITransitionNone {}
public class BaseEvent {} public class HttpRequestEvent : BaseEvent {} public class EventDispatcher {} public class HttpSocket {} public class HttpRequest { public class HttpResponse {} } public class PrefabPool {} public class HomeworldScroll {} public class UITotemInfo : UnityEngine.MonoBehaviour {}
public struct int32 {} public struct float32 {}
public class UIHeroTeam : BaseUITeam {} public class UIHeroUpgrade : BaseUIHeroUpgrade { public Hero upgradeHero; public void SetHero(Hero h) {} public bool CanUpgrade() => false; } public class UIHeroStarUpgrade : BaseUIHeroStarUpgrade { public void SetHero(Hero h) {} }
