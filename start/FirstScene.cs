// The start: what the game's first scene holds (the scene file itself is the engine's and is not
// written), built as objects so the engine stand-in can run them.
using UnityEngine;

public static class FirstScene
{
    /// <summary>Name of the object that carries SDK and receives the SDK's replies.</summary>
    public const string SdkObjectName = "SDK";

    public static void Build()
    {
        var mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        var root = new GameObject("UI Root (2D)");
        root.layer = LayerMask.NameToLayer("UI");
        root.AddComponent<UIRoot>();
        AddCamera(root, "Camera", "UI");
        AddCamera(root, "CameraForward", "UIForward");
        var model = new GameObject("ModelCamera");
        model.transform.parent = root.transform;
        model.AddComponent<Camera>();

        new GameObject(SdkObjectName).AddComponent<SDK>();
        new GameObject("MainGlobe").AddComponent<MainGlobe>();
    }

    static void AddCamera(GameObject root, string name, string layer)
    {
        var cam = new GameObject(name);
        cam.layer = LayerMask.NameToLayer(layer);
        cam.transform.parent = root.transform;
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
        var anchor = new GameObject("Anchor");
        anchor.layer = cam.layer;
        anchor.transform.parent = cam.transform;
    }
}
