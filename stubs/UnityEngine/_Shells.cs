// Temporary shells: each is removed when its real stand-in is written.
namespace UnityEngine {
public class Component : Object { public GameObject gameObject; public Transform transform; }
public class Behaviour : Component {}
public class MonoBehaviour : Behaviour {}
public class GameObject : Object { public Transform transform; }
public class Transform : Component, System.Collections.IEnumerable { public System.Collections.IEnumerator GetEnumerator() => null; }
public struct Vector3 {} public struct Vector2 {} public struct Color {} public struct Quaternion {} public struct Bounds {} public struct Rect {} public struct Plane {}
public class SerializeField : System.Attribute {} public class HideInInspector : System.Attribute {} public class ExecuteInEditMode : System.Attribute {}
public class AddComponentMenu : System.Attribute { public AddComponentMenu(string s){} } public class RequireComponent : System.Attribute { public RequireComponent(System.Type t){} }
public class RangeAttribute : System.Attribute { public RangeAttribute(float a, float b){} }
public class AssetBundle : Object {} public class Camera : Behaviour {} public class AudioSource : Behaviour {} public class BoxCollider : Component {} public class Animation : Behaviour {}
public enum WrapMode { Once } public class WWW {} public class Renderer : Component {} public class ParticleSystem : Component {} public class Material : Object {} public class Font : Object {} public class AndroidJavaObject {}
}
namespace UnityEngine { public class Object {} }
