// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// An immediate-mode GUI that records what it draws, and the host API that feeds it input.
//
// HOST API (EngineHost, at the end of this file)
//   Queue input for the next frame, in order:
//     EngineHost.QueueMouseDown(x, y, button)   x, y in screen pixels from the top left; button 0 left, 1 right, 2 middle
//     EngineHost.QueueMouseUp(x, y, button)
//     EngineHost.QueueMouseMove(x, y)           moves the pointer (as in the player, OnGUI gets no event for it)
//     EngineHost.QueueKeyDown(key) / QueueKeyUp(key)
//     EngineHost.QueueText(text)                one KeyDown event per character (keyCode None)
//     EngineHost.QueueScrollWheel(x, y, delta)  the wheel turned at x, y (delta above zero scrolls down)
//   Run one frame:
//     EngineHost.RunFrame(update, onGUI)
//       1. Time.time is read from the clock; Input takes all queued input (GetKeyDown is true for a
//          key that went down in this frame, GetKey while it is held after the frame's input).
//       2. update() runs (the host passes the behaviours' Update), then every live MonoBehaviour's
//          coroutines are stepped once.
//       3. onGUI() runs once per OnGUI pass with Event.current set: for each queued event a Layout
//          pass then the event's pass, then a Layout pass and a Repaint pass.
//       An exception thrown by update() or onGUI() is written to standard error and the frame goes on.
//   Read what the frame drew: EngineHost.DrawnControls (from the Repaint pass, bottom to top).
//   EngineHost.QuitRequested turns true once the game calls Application.Quit.
//
// RULES
//   - Positions: a control's rect is relative to the window, or scroll view, it is drawn in.
//     GUI.Window calls its function with drawing offset to the window's top left and clipped to
//     it: at once in an input pass, after OnGUI in a Layout or Repaint pass (as the engine does);
//     BeginScrollView/EndScrollView offset by the view's place less the scroll position, and
//     clip to the view. Event.current.mousePosition is relative in the same way.
//   - A mouse event goes to the topmost window under the pointer (windows stack in the order of
//     their GUI.Window calls in the Layout pass before; BringWindowToFront and FocusWindow raise a
//     window above those, BringWindowToBack sends it below, and that lasts until the next such
//     call). Controls of other windows ignore it; when no window is under the pointer it goes to
//     the controls drawn outside windows. A MouseDown that reaches a window and that no control
//     used is used by the window (clicks don't go through windows).
//   - Button, Toggle: a click is a MouseDown inside the control followed by a MouseUp inside the
//     same control (same place, same window). Button returns true on that MouseUp; Toggle returns
//     the flipped value then. Both use the two events. RepeatButton returns true on the MouseDown
//     inside it (the host's clicks let go in the same frame, so it never stays held).
//   - TextField, PasswordField, TextArea: a MouseDown inside one gives it the keyboard focus; a
//     MouseDown that no text control takes removes the focus; GUI.FocusControl(name) gives it to
//     the control named by SetNextControlName. The focused control appends each typed printable
//     character (TextArea also takes a new line for Return) and removes the last one on Backspace.
//   - A ScrollWheel event goes to the topmost window under the pointer, as a click does: the scroll
//     view under it moves its position by 20 pixels a unit of delta.y, within its content, and
//     uses the event.
//   - HorizontalSlider takes the value under the pointer on MouseDown inside it.
//   - There is no mouse movement between a press and its release (the pointer is where the last
//     mouse input, a move, press, release or wheel, put it; a drag is a press at one point and a
//     release at another, with no MouseDrag event), so DragWindow moves nothing.
//   - Only the Repaint pass draws: Window, Button, RepeatButton, Toggle, Label, Box, Texture,
//     TextField, PasswordField (shown as '*'), TextArea, Slider and ScrollView are recorded then,
//     with their rect in screen pixels, unless they lie wholly outside their clip area.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal const int NoWindow = int.MinValue;

        private struct Frame
        {
            public float OffsetX;
            public float OffsetY;
            public Rect Clip;
            public int Window;
        }

        private sealed class WindowEntry
        {
            public int Id;
            public Rect Rect;
            public int CallIndex;
        }

        private static GUISkin currentSkin;
        private static readonly Stack<Frame> frames = new Stack<Frame>();
        private static Frame frame;
        private static List<WindowEntry> windowsThisPass = new List<WindowEntry>();
        private static List<WindowEntry> windowsLastLayout = new List<WindowEntry>();
        private static readonly Dictionary<int, long> raised = new Dictionary<int, long>();
        private static long raiseCounter;
        private static int targetWindow = NoWindow;

        private static string nextControlName;
        private static int unnamedControlIndex;
        private static string keyboardFocus;
        private static bool focusTakenThisPass;
        private static string pressedControl;
        private static readonly List<KeyValuePair<Frame, WindowFunction>> deferredWindows = new List<KeyValuePair<Frame, WindowFunction>>();

        internal static List<DrawnControl> recording;

        public static GUISkin skin
        {
            get
            {
                if (currentSkin == null)
                    currentSkin = new GUISkin();
                return currentSkin;
            }
            set { currentSkin = value; }
        }

        #region passes (called by EngineHost)

        internal static void BeginPass(Event e)
        {
            frames.Clear();
            frame = new Frame();
            frame.Clip = new Rect(0, 0, Screen.width, Screen.height);
            frame.Window = NoWindow;
            windowsThisPass = new List<WindowEntry>();
            deferredWindows.Clear();
            unnamedControlIndex = 0;
            nextControlName = null;
            focusTakenThisPass = false;
            targetWindow = NoWindow;
            if (e.type == EventType.MouseDown || e.type == EventType.MouseUp || e.type == EventType.ScrollWheel)
            {
                List<WindowEntry> stack = ZOrder(windowsLastLayout);
                for (int i = stack.Count - 1; i >= 0; i--)
                {
                    if (stack[i].Rect.Contains(e.screenMouse))
                    {
                        targetWindow = stack[i].Id;
                        break;
                    }
                }
            }
        }

        internal static void EndPass(Event e, EventType passType)
        {
            if (passType == EventType.Layout)
                windowsLastLayout = windowsThisPass;
            if (passType == EventType.MouseDown && !focusTakenThisPass)
                keyboardFocus = null;
            if (passType == EventType.MouseUp)
                pressedControl = null;
            if (recording != null)
            {
                // Controls outside windows first, then each window's from the bottom window up;
                // draw order is kept within each.
                List<DrawnControl> drawn = recording.FindAll(c => c.Window == NoWindow);
                foreach (WindowEntry window in ZOrder(windowsThisPass))
                    drawn.AddRange(recording.FindAll(c => c.Window == window.Id));
                recording = drawn;
            }
        }

        /// <summary>The windows bottom to top.</summary>
        private static List<WindowEntry> ZOrder(List<WindowEntry> windows)
        {
            List<WindowEntry> result = new List<WindowEntry>(windows);
            result.Sort(delegate(WindowEntry a, WindowEntry b)
            {
                long ra = RaiseOf(a.Id), rb = RaiseOf(b.Id);
                int ga = Math.Sign(ra), gb = Math.Sign(rb);
                if (ga != gb)
                    return ga.CompareTo(gb);
                if (ga != 0 && ra != rb)
                    return ra.CompareTo(rb);
                return a.CallIndex.CompareTo(b.CallIndex);
            });
            return result;
        }

        private static long RaiseOf(int id)
        {
            long value;
            return raised.TryGetValue(id, out value) ? value : 0;
        }

        internal static Vector2 CurrentOffset
        {
            get { return new Vector2(frame.OffsetX, frame.OffsetY); }
        }

        #endregion

        #region helpers

        private static Rect ToScreen(Rect r)
        {
            return new Rect(r.x + frame.OffsetX, r.y + frame.OffsetY, r.width, r.height);
        }

        private static Rect Intersect(Rect a, Rect b)
        {
            Rect r = new Rect();
            r.x = Math.Max(a.xMin, b.xMin);
            r.y = Math.Max(a.yMin, b.yMin);
            r.xMax = Math.Max(r.x, Math.Min(a.xMax, b.xMax));
            r.yMax = Math.Max(r.y, Math.Min(a.yMax, b.yMax));
            return r;
        }

        private static bool Overlaps(Rect a, Rect b)
        {
            return a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;
        }

        /// <summary>True when the current event is a mouse event of this type over this control and meant for it.</summary>
        private static bool MouseOn(Rect screenRect, EventType type)
        {
            Event e = Event.current;
            return e != null && e.type == type &&
                frame.Window == targetWindow &&
                screenRect.Contains(e.screenMouse) && frame.Clip.Contains(e.screenMouse);
        }

        private static string ControlKey(string kind, Rect screenRect)
        {
            return kind + "|" + frame.Window + "|" + screenRect.x + "," + screenRect.y + "," + screenRect.width + "," + screenRect.height;
        }

        private static string TakeControlName()
        {
            string name = nextControlName;
            nextControlName = null;
            return name;
        }

        private static void Record(string kind, Rect screenRect, string text)
        {
            if (recording == null || !Overlaps(screenRect, frame.Clip))
                return;
            recording.Add(new DrawnControl(kind, screenRect, text ?? string.Empty, frame.Window));
        }

        /// <summary>The click rule shared by Button and Toggle (see the top of the file).</summary>
        private static bool Clicked(string kind, Rect screenRect)
        {
            string key = ControlKey(kind, screenRect);
            if (MouseOn(screenRect, EventType.MouseDown))
            {
                pressedControl = key;
                Event.current.Use();
                return false;
            }
            if (MouseOn(screenRect, EventType.MouseUp) && pressedControl == key)
            {
                pressedControl = null;
                Event.current.Use();
                return true;
            }
            return false;
        }

        #endregion

        #region windows

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            return Window(id, clientRect, func, text, null);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            Rect screenRect = ToScreen(clientRect);
            WindowEntry entry = new WindowEntry();
            entry.Id = id;
            entry.Rect = screenRect;
            entry.CallIndex = windowsThisPass.Count;
            windowsThisPass.Add(entry);

            frames.Push(frame);
            frame.OffsetX = screenRect.x;
            frame.OffsetY = screenRect.y;
            frame.Clip = Intersect(frame.Clip, screenRect);
            frame.Window = id;
            Record("Window", screenRect, text);
            Frame inside = frame;
            frame = frames.Pop();

            Event e = Event.current;
            // In a Layout or Repaint pass the function runs after OnGUI, as the engine runs it, so
            // what it changes of its own window's place holds; in an input pass it runs at once,
            // so that the window's controls take the input first.
            if (e != null && (e.type == EventType.Layout || e.type == EventType.Repaint))
                deferredWindows.Add(new KeyValuePair<Frame, WindowFunction>(inside, func));
            else
                RunWindow(inside, func);
            if (e != null && targetWindow == id && e.type == EventType.MouseDown)
                e.Use();
            return clientRect;
        }

        private static void RunWindow(Frame inside, WindowFunction func)
        {
            frames.Push(frame);
            frame = inside;
            try
            {
                if (func != null)
                    func(inside.Window);
            }
            finally
            {
                frame = frames.Pop();
            }
        }

        /// <summary>Runs the window functions that a Layout or Repaint pass put off (EngineHost calls it after OnGUI).</summary>
        internal static void RunDeferredWindows()
        {
            for (int i = 0; i < deferredWindows.Count; i++)
                RunWindow(deferredWindows[i].Key, deferredWindows[i].Value);
            deferredWindows.Clear();
        }

        /// <summary>Nothing to do: the host's input has no drag (see the top of the file).</summary>
        public static void DragWindow()
        {
        }

        public static void DragWindow(Rect position)
        {
        }

        public static void BringWindowToFront(int windowID)
        {
            raised[windowID] = ++raiseCounter;
        }

        public static void BringWindowToBack(int windowID)
        {
            raised[windowID] = -(++raiseCounter);
        }

        public static void FocusWindow(int windowID)
        {
            BringWindowToFront(windowID);
        }

        #endregion

        #region scroll views

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return BeginScrollView(position, scrollPosition, viewRect, false, false);
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            Rect screenRect = ToScreen(position);
            Record("ScrollView", screenRect, string.Empty);
            if (MouseOn(screenRect, EventType.ScrollWheel))
            {
                // As the engine scrolls: 20 pixels a unit of the wheel, within the content.
                scrollPosition.y = Math.Max(0f, Math.Min(scrollPosition.y + Event.current.delta.y * 20f, viewRect.height - position.height));
                Event.current.Use();
            }
            frames.Push(frame);
            frame.OffsetX = screenRect.x - scrollPosition.x - viewRect.x;
            frame.OffsetY = screenRect.y - scrollPosition.y - viewRect.y;
            frame.Clip = Intersect(frame.Clip, screenRect);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            if (frames.Count > 0)
                frame = frames.Pop();
        }

        #endregion

        #region controls

        public static void Label(Rect position, string text, GUIStyle style)
        {
            TakeControlName();
            Record("Label", ToScreen(position), text);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            TakeControlName();
            Record("Box", ToScreen(position), text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill, true);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            DrawTexture(position, image, scaleMode, true);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            Record("Texture", ToScreen(position), (object)image == null ? string.Empty : image.name);
        }

        public static bool Button(Rect position, string text)
        {
            return Button(position, text, null);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            TakeControlName();
            Rect screenRect = ToScreen(position);
            Record("Button", screenRect, text);
            return Clicked("Button", screenRect);
        }

        public static bool RepeatButton(Rect position, string text)
        {
            return RepeatButton(position, text, null);
        }

        public static bool RepeatButton(Rect position, string text, GUIStyle style)
        {
            TakeControlName();
            Rect screenRect = ToScreen(position);
            Record("RepeatButton", screenRect, text);
            if (!MouseOn(screenRect, EventType.MouseDown))
                return false;
            Event.current.Use();
            return true;
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            TakeControlName();
            Rect screenRect = ToScreen(position);
            Record("Toggle", screenRect, text);
            return Clicked("Toggle", screenRect) ? !value : value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            TakeControlName();
            Rect screenRect = ToScreen(position);
            Record("Slider", screenRect, string.Empty);
            if (!MouseOn(screenRect, EventType.MouseDown))
                return value;
            Event e = Event.current;
            float t = screenRect.width <= 0 ? 0f : (e.screenMouse.x - screenRect.x) / screenRect.width;
            t = Math.Max(0f, Math.Min(1f, t));
            e.Use();
            return leftValue + t * (rightValue - leftValue);
        }

        public static string TextField(Rect position, string text)
        {
            return EditText("TextField", position, text, false, '\0');
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            return EditText("PasswordField", position, password, false, maskChar);
        }

        public static string TextArea(Rect position, string text)
        {
            return EditText("TextArea", position, text, true, '\0');
        }

        private static string EditText(string kind, Rect position, string text, bool multiline, char maskChar)
        {
            if (text == null)
                text = string.Empty;
            string key = TakeControlName();
            if (string.IsNullOrEmpty(key))
                key = "#" + (unnamedControlIndex++);
            Rect screenRect = ToScreen(position);
            Record(kind, screenRect, maskChar == '\0' ? text : new string(maskChar, text.Length));

            Event e = Event.current;
            if (MouseOn(screenRect, EventType.MouseDown))
            {
                keyboardFocus = key;
                focusTakenThisPass = true;
                e.Use();
                return text;
            }
            if (keyboardFocus != key || e == null || e.type != EventType.KeyDown)
                return text;
            if (e.keyCode == KeyCode.Backspace)
            {
                if (text.Length > 0)
                    text = text.Substring(0, text.Length - 1);
                e.Use();
            }
            else if (e.character == '\n' || e.character == '\r' || e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter)
            {
                if (multiline)
                {
                    text += "\n";
                    e.Use();
                }
            }
            else if (e.character != '\0' && !char.IsControl(e.character))
            {
                text += e.character;
                e.Use();
            }
            return text;
        }

        public static void SetNextControlName(string name)
        {
            nextControlName = name;
        }

        public static void FocusControl(string name)
        {
            keyboardFocus = string.IsNullOrEmpty(name) ? null : name;
        }

        #endregion
    }

    /// <summary>
    /// The input event being processed (Event.current, set during each OnGUI pass, null outside).
    /// </summary>
    public sealed class Event
    {
        internal Vector2 screenMouse;

        public EventType type { get; internal set; }
        public int button { get; internal set; }
        public int clickCount { get; internal set; }
        /// <summary>The scroll wheel's movement (y above zero scrolls down).</summary>
        public Vector2 delta { get; internal set; }
        public KeyCode keyCode { get; internal set; }
        public char character { get; internal set; }
        public EventModifiers modifiers { get; internal set; }

        public static Event current { get; internal set; }

        /// <summary>Pointer position relative to the window or scroll view being drawn.</summary>
        public Vector2 mousePosition
        {
            get
            {
                Vector2 offset = GUI.CurrentOffset;
                return new Vector2(this.screenMouse.x - offset.x, this.screenMouse.y - offset.y);
            }
        }

        public bool isMouse
        {
            get { return this.type == EventType.MouseDown || this.type == EventType.MouseUp; }
        }

        /// <summary>Marks the event as taken by a control: its type becomes Used.</summary>
        internal void Use()
        {
            this.type = EventType.Used;
        }
    }

    /// <summary>One control drawn in a Repaint pass (see EngineHost.DrawnControls).</summary>
    public sealed class DrawnControl
    {
        /// <summary>The window it was drawn in, GUI.NoWindow outside windows.</summary>
        internal readonly int Window;

        internal DrawnControl(string kind, Rect rect, string text, int window)
        {
            this.Kind = kind;
            this.Rect = rect;
            this.Text = text;
            this.Window = window;
        }

        /// <summary>Window, Button, RepeatButton, Toggle, Label, Box, Texture, TextField, PasswordField, TextArea, Slider or ScrollView.</summary>
        public string Kind { get; private set; }

        /// <summary>Where it is, in screen pixels from the top left.</summary>
        public Rect Rect { get; private set; }

        /// <summary>Its text (a texture's file name for Texture).</summary>
        public string Text { get; private set; }
    }

    /// <summary>
    /// The host's side of the engine: queues input and runs frames (see the top of this file).
    /// </summary>
    public static class EngineHost
    {
        private enum InputKind { MouseDown, MouseUp, MouseMove, ScrollWheel, KeyDown, KeyUp, Character }

        private sealed class QueuedInput
        {
            public InputKind Kind;
            public Vector2 Position;
            public int Button;
            public KeyCode Key;
            public char Character;
            public float Delta;
        }

        private static readonly Queue<QueuedInput> queued = new Queue<QueuedInput>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static bool isFirstFrame = true;
        private static List<DrawnControl> lastDrawn = new List<DrawnControl>();
        private static int lastClickButton = -1;
        private static double lastClickTime;
        private static Vector2 lastClickPosition;
        private static int lastClickCount;

        public static bool QuitRequested { get; internal set; }

        /// <summary>The controls drawn by the last frame's Repaint pass, bottom to top.</summary>
        public static IList<DrawnControl> DrawnControls
        {
            get { return lastDrawn.AsReadOnly(); }
        }

        public static void QueueMouseDown(float x, float y, int button)
        {
            Enqueue(InputKind.MouseDown, x, y, button, KeyCode.None, '\0');
        }

        public static void QueueMouseUp(float x, float y, int button)
        {
            Enqueue(InputKind.MouseUp, x, y, button, KeyCode.None, '\0');
        }

        public static void QueueMouseMove(float x, float y)
        {
            Enqueue(InputKind.MouseMove, x, y, 0, KeyCode.None, '\0');
        }

        public static void QueueScrollWheel(float x, float y, float delta)
        {
            Enqueue(InputKind.ScrollWheel, x, y, 0, KeyCode.None, '\0').Delta = delta;
        }

        public static void QueueKeyDown(KeyCode key)
        {
            Enqueue(InputKind.KeyDown, float.NaN, float.NaN, 0, key, '\0');
        }

        public static void QueueKeyUp(KeyCode key)
        {
            Enqueue(InputKind.KeyUp, float.NaN, float.NaN, 0, key, '\0');
        }

        public static void QueueText(string text)
        {
            foreach (char c in text ?? string.Empty)
                Enqueue(InputKind.Character, float.NaN, float.NaN, 0, KeyCode.None, c);
        }

        private static QueuedInput Enqueue(InputKind kind, float x, float y, int button, KeyCode key, char c)
        {
            QueuedInput input = new QueuedInput();
            input.Kind = kind;
            input.Position = new Vector2(x, y);
            input.Button = button;
            input.Key = key;
            input.Character = c;
            queued.Enqueue(input);
            return input;
        }

        /// <summary>Runs one frame (see the top of this file). Either action may be null.</summary>
        public static void RunFrame(Action update, Action onGUI)
        {
            float now = (float)clock.Elapsed.TotalSeconds;
            Time.StartFrame(now, isFirstFrame);
            isFirstFrame = false;

            Input.downThisFrame.Clear();
            List<Event> events = new List<Event>();
            while (queued.Count > 0)
            {
                QueuedInput input = queued.Dequeue();
                if (input.Kind == InputKind.MouseMove)
                    Input.mouseFromTopLeft = input.Position;
                else
                    events.Add(TakeInput(input, now));
            }

            if (update != null)
                Guarded(update, "Update");
            MonoBehaviour.StepAllCoroutines();

            if (onGUI == null)
                return;
            foreach (Event e in events)
            {
                RunPass(Plain(EventType.Layout, e.screenMouse), onGUI);
                RunPass(e, onGUI);
            }
            RunPass(Plain(EventType.Layout, Input.mouseFromTopLeft), onGUI);
            GUI.recording = new List<DrawnControl>();
            try
            {
                RunPass(Plain(EventType.Repaint, Input.mouseFromTopLeft), onGUI);
                lastDrawn = GUI.recording;
            }
            finally
            {
                GUI.recording = null;
            }
        }

        /// <summary>Applies one queued input to Input's state and makes its GUI event.</summary>
        private static Event TakeInput(QueuedInput input, double now)
        {
            if (!float.IsNaN(input.Position.x))
                Input.mouseFromTopLeft = input.Position;
            Event e = Plain(EventType.Layout, Input.mouseFromTopLeft);
            switch (input.Kind)
            {
                case InputKind.MouseDown:
                    KeyCode mouseKey = KeyCode.Mouse0 + input.Button;
                    Input.held.Add(mouseKey);
                    Input.downThisFrame.Add(mouseKey);
                    bool sameSpot = Math.Abs(input.Position.x - lastClickPosition.x) <= 4 && Math.Abs(input.Position.y - lastClickPosition.y) <= 4;
                    if (input.Button == lastClickButton && sameSpot && now - lastClickTime <= 0.5)
                        lastClickCount++;
                    else
                        lastClickCount = 1;
                    lastClickButton = input.Button;
                    lastClickTime = now;
                    lastClickPosition = input.Position;
                    e.type = EventType.MouseDown;
                    e.button = input.Button;
                    e.clickCount = lastClickCount;
                    break;
                case InputKind.MouseUp:
                    Input.held.Remove(KeyCode.Mouse0 + input.Button);
                    e.type = EventType.MouseUp;
                    e.button = input.Button;
                    e.clickCount = input.Button == lastClickButton ? lastClickCount : 1;
                    break;
                case InputKind.ScrollWheel:
                    e.type = EventType.ScrollWheel;
                    e.delta = new Vector2(0, input.Delta);
                    break;
                case InputKind.KeyDown:
                    if (input.Key != KeyCode.None)
                    {
                        Input.held.Add(input.Key);
                        Input.downThisFrame.Add(input.Key);
                    }
                    e.type = EventType.KeyDown;
                    e.keyCode = input.Key;
                    break;
                case InputKind.KeyUp:
                    Input.held.Remove(input.Key);
                    e.type = EventType.KeyUp;
                    e.keyCode = input.Key;
                    break;
                case InputKind.Character:
                    e.type = EventType.KeyDown;
                    e.character = input.Character;
                    break;
            }
            e.modifiers = Modifiers();
            return e;
        }

        private static EventModifiers Modifiers()
        {
            EventModifiers m = EventModifiers.None;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                m |= EventModifiers.Shift;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                m |= EventModifiers.Control;
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
                m |= EventModifiers.Alt;
            return m;
        }

        private static Event Plain(EventType type, Vector2 mouse)
        {
            Event e = new Event();
            e.type = type;
            e.screenMouse = mouse;
            e.modifiers = Modifiers();
            return e;
        }

        private static void RunPass(Event e, Action onGUI)
        {
            EventType passType = e.type;
            GUI.BeginPass(e);
            Event.current = e;
            try
            {
                Guarded(onGUI, "OnGUI");
                Guarded(GUI.RunDeferredWindows, "OnGUI");
            }
            finally
            {
                GUI.EndPass(e, passType);
                Event.current = null;
            }
        }

        private static void Guarded(Action action, string what)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Exception in " + what + ": " + ex);
            }
        }
    }
}
