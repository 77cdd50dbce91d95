/// <summary>
/// Lists platform identifiers as static read-only lowercase strings, and App.platform returns one
/// of them.
/// </summary>
public static class Platform
{
	public static readonly string Unknown = "unknown";
	public static readonly string Android = "android";
	public static readonly string iPhone = "iphone";
	public static readonly string Standalone = "standalone";
}
