// Temporary shells: each is removed when its real stand-in is written.
namespace CodeStage.AntiCheat.ObscuredTypes { public struct ObscuredInt {} public struct ObscuredBool {} public struct ObscuredFloat {} }
public class Gesture {}
