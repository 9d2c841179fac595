// Stand-in for the Unity engine (UnityEngine), which does not run here: immediate-mode GUI (GUI,
// GUILayout, GUISkin, GUIStyle, GUIContent, GUILayoutOption, FontStyle). Nothing is drawn: each
// OnGUI pass is recorded in GUIRecord, which also holds the taps and typed text a host queues.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold
    }

    public class GUIStyle
    {
        public string name { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            if (other == null)
                return;
            name = other.name;
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            padding = Copy(other.padding);
            border = Copy(other.border);
            margin = Copy(other.margin);
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
        }

        private static RectOffset Copy(RectOffset o) => o == null ? new RectOffset() : new RectOffset(o.left, o.right, o.top, o.bottom);

        // As in Unity, a style name converts to that style of the current skin (a copy here).
        public static implicit operator GUIStyle(string styleName) => new GUIStyle(GUI.skin.GetStyle(styleName)) { name = styleName };

        public override string ToString() => "GUIStyle '" + name + "'";
    }

    public class GUISkin : ScriptableObject
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = Named("box");
        public GUIStyle button { get; set; } = Named("button");
        public GUIStyle toggle { get; set; } = Named("toggle");
        public GUIStyle label { get; set; } = Named("label");
        public GUIStyle textField { get; set; } = Named("textfield");
        public GUIStyle textArea { get; set; } = Named("textarea");
        public GUIStyle window { get; set; } = Named("window");
        public GUIStyle horizontalSlider { get; set; } = Named("horizontalslider");
        public GUIStyle horizontalSliderThumb { get; set; } = Named("horizontalsliderthumb");
        public GUIStyle verticalSlider { get; set; } = Named("verticalslider");
        public GUIStyle verticalSliderThumb { get; set; } = Named("verticalsliderthumb");
        public GUIStyle horizontalScrollbar { get; set; } = Named("horizontalscrollbar");
        public GUIStyle horizontalScrollbarThumb { get; set; } = Named("horizontalscrollbarthumb");
        public GUIStyle horizontalScrollbarLeftButton { get; set; } = Named("horizontalscrollbarleftbutton");
        public GUIStyle horizontalScrollbarRightButton { get; set; } = Named("horizontalscrollbarrightbutton");
        public GUIStyle verticalScrollbar { get; set; } = Named("verticalscrollbar");
        public GUIStyle verticalScrollbarThumb { get; set; } = Named("verticalscrollbarthumb");
        public GUIStyle verticalScrollbarUpButton { get; set; } = Named("verticalscrollbarupbutton");
        public GUIStyle verticalScrollbarDownButton { get; set; } = Named("verticalscrollbardownbutton");
        public GUIStyle scrollView { get; set; } = Named("scrollview");
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

        private static GUIStyle Named(string styleName) => new GUIStyle { name = styleName };

        // A built-in or custom style of that name (any case), or a new empty style with that name.
        public GUIStyle GetStyle(string styleName) => FindStyle(styleName) ?? Named(styleName);

        public GUIStyle FindStyle(string styleName)
        {
            GUIStyle[] builtIn =
            {
                box, button, toggle, label, textField, textArea, window, horizontalSlider, horizontalSliderThumb,
                verticalSlider, verticalSliderThumb, horizontalScrollbar, horizontalScrollbarThumb,
                horizontalScrollbarLeftButton, horizontalScrollbarRightButton, verticalScrollbar,
                verticalScrollbarThumb, verticalScrollbarUpButton, verticalScrollbarDownButton, scrollView
            };
            return (customStyles ?? new GUIStyle[0]).Concat(builtIn)
                .FirstOrDefault(s => s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class GUIContent
    {
        public string text { get; set; } = "";

        public GUIContent(string text) => this.text = text;

        public override string ToString() => text;
    }

    public sealed class GUILayoutOption
    {
        public readonly string kind;
        public readonly float value;

        internal GUILayoutOption(string kind, float value) => (this.kind, this.value) = (kind, value);
    }

    public class GUI
    {
        private static GUISkin s_skin;
        public delegate void WindowFunction(int id);

        // Setting null goes back to a default skin (created on first use).
        public static GUISkin skin
        {
            get
            {
                if (s_skin == null)
                {
                    s_skin = ScriptableObject.CreateInstance<GUISkin>();
                    s_skin.name = "GameSkin";
                }
                return s_skin;
            }
            set => s_skin = value;
        }

        public static Color color { get; set; } = Color.white;

        public static bool Button(Rect position, string text) => GUIRecord.Button(text, position);
        public static void Label(Rect position, string text) => GUIRecord.Add("label", text, position);
        public static void DrawTexture(Rect position, Texture image) => GUIRecord.Add("image", image != null ? image.name : "", position);
    }

    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => GUIRecord.Add("label", text, default(Rect));
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUIRecord.Add("label", text, default(Rect));

        public static void Label(Texture image, params GUILayoutOption[] options) => GUIRecord.Add("image", image == null ? "" : image.name, default(Rect));
        public static bool Button(string text, params GUILayoutOption[] options) => GUIRecord.Button(text, default(Rect));
        public static string TextField(string text, params GUILayoutOption[] options) => GUIRecord.TextField(text);

        // Records the area; the layout calls inside it keep no position here.
        public static void BeginArea(Rect screenRect) => GUIRecord.Add("area", "", screenRect);

        public static void EndArea()
        {
        }

        // Nothing scrolls here: the position is given back unchanged.
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            GUIRecord.Add("scrollview", "", default(Rect));
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);
        public static GUILayoutOption MinWidth(float width) => new GUILayoutOption("MinWidth", width);
        public static GUILayoutOption MaxWidth(float width) => new GUILayoutOption("MaxWidth", width);
        public static GUILayoutOption MinHeight(float height) => new GUILayoutOption("MinHeight", height);

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) =>
            Window(id, screenRect, func, text, GUI.skin.window, options);

        // Records the window, runs its contents at once and keeps its rect (no layout here).
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIRecord.Add("window", text, screenRect);
            func(id);
            return screenRect;
        }
    }

    // Stand-in only: what the OnGUI passes drew, and the input a host or a test queues for them.
    public static class GUIRecord
    {
        public sealed class Item
        {
            public readonly string Kind;
            public readonly string Text;
            public readonly Rect Rect;

            public Item(string kind, string text, Rect rect) => (Kind, Text, Rect) = (kind, text, rect);

            public override string ToString() => Kind + " \"" + Text + "\" " + Rect;
        }

        private static List<Item> s_current = new List<Item>();
        private static List<Item> s_last = s_current;
        private static readonly List<string> s_taps = new List<string>();
        private static readonly Queue<string> s_typed = new Queue<string>();

        // Items of the last completed OnGUI pass.
        public static IReadOnlyList<Item> Last => s_last;

        public static void Add(string kind, string text, Rect rect) => s_current.Add(new Item(kind, text, rect));

        // Queues a tap on the next drawn button with this text.
        public static void Tap(string text) => s_taps.Add(text);

        // Queues text typed into the next drawn text field.
        public static void Type(string text) => s_typed.Enqueue(text);

        // For GUI.Button and the like: records the button, true once per matching queued tap.
        public static bool Button(string text, Rect rect)
        {
            Add("button", text, rect);
            return s_taps.Remove(text);
        }

        // For GUI.TextField and the like: the queued typed text if any, else the current text.
        public static string TextField(string current, Rect rect = default(Rect))
        {
            Add("textfield", current, rect);
            return s_typed.Count > 0 ? s_typed.Dequeue() : current;
        }

        // Whether the last completed pass drew something with this text.
        public static bool Shows(string text) => s_last.Exists(item => item.Text == text);

        internal static void BeginPass() => s_current = new List<Item>();
        internal static void EndPass() => s_last = s_current;

        public static void Clear()
        {
            s_current = new List<Item>();
            s_last = s_current;
            s_taps.Clear();
            s_typed.Clear();
        }
    }
}
