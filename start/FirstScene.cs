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
        // The 3D camera sees every layer but the UI's, which its cameras see alone.
        mainCamera.AddComponent<Camera>().cullingMask = ~(1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("UIForward"));

        var root = new GameObject("UI Root (2D)");
        root.layer = LayerMask.NameToLayer("UI");
        root.AddComponent<UIRoot>();
        AddCamera(root, "Camera", "UI");
        AddCamera(root, "CameraForward", "UIForward");
        var model = new GameObject("ModelCamera");
        model.transform.parent = root.transform;
        model.AddComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Model");

        new GameObject(SdkObjectName).AddComponent<SDK>();
        new GameObject("MainGlobe").AddComponent<MainGlobe>();
    }

    static void AddCamera(GameObject root, string name, string layer)
    {
        var cam = new GameObject(name);
        cam.layer = LayerMask.NameToLayer(layer);
        cam.transform.parent = root.transform;
        // Orthographic over the UI's height in UI units (the root is not scaled), so one unit is a screen pixel.
        var camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = root.GetComponent<UIRoot>().activeHeight / 2f;
        camera.cullingMask = 1 << cam.layer;
        cam.AddComponent<UICamera>();
        var anchor = new GameObject("Anchor");
        anchor.layer = cam.layer;
        anchor.transform.parent = cam.transform;
    }
}
