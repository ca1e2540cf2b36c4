// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout) and Gizmos. Nothing is drawn:
// each call adds a line to EngineHost.Drawn (cleared by the frame before OnGUI), a button returns
// true in the frame the host clicks its caption (EngineHost.ClickCaption), and a text field returns
// what the host typed (EngineHost.TypedText). Drawn lines: "label: TEXT", "texture: NAME",
// "button: CAPTION", "field: TEXT".
namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>Drawing order of OnGUI scripts (lower is on top); kept only.</summary>
        public static int depth;

        public static bool Button(Rect position, string text) => IMGUI.Button(text);

        public static void Label(Rect position, string text) => IMGUI.Draw("label", text);
        public static void Label(Rect position, string text, GUIStyle style) => IMGUI.Draw("label", text);
        public static void Label(Rect position, Texture image) => IMGUI.Draw("texture", image != null ? image.name : "none");

        public static void DrawTexture(Rect position, Texture image) => IMGUI.Draw("texture", image != null ? image.name : "none");

        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }

        static void HostReset() => depth = 0;
    }

    public static class GUILayout
    {
        public static bool Button(string text) => IMGUI.Button(text);

        public static void Label(string text) => IMGUI.Draw("label", text);

        public static string TextField(string text)
        {
            string value = EngineHost.TypedText ?? text;
            IMGUI.Draw("field", value);
            return value;
        }

        public static void Space(float pixels) { }
    }

    static class IMGUI
    {
        internal static void Draw(string kind, string text) => EngineHost.Drawn.Add(kind + ": " + text);

        internal static bool Button(string text)
        {
            Draw("button", text);
            return EngineHost.ClickCaption == text;
        }
    }

    /// <summary>Editor drawing aids; each line is recorded ("gizmo").</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) => EngineHost.Record("gizmo", $"line {from} to {to} in {color}");

        static void HostReset() => color = Color.white;
    }
}
