// Stand-in for the Unity player's input and output: runs the frames and feeds typed commands to the
// game as mouse, key and touch input; prints what the scripts log and what is on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public sealed class Session
    {
        readonly TextWriter output;

        public Session(TextWriter output, string dataDir, bool handphone)
        {
            this.output = output;
            Engine.Reset();
            Engine.Output = output.WriteLine;
            // Unity sets persistentDataPath itself and offers no setter. Here it is the given data
            // folder, made absolute and created if absent, so saved files land there.
            Application.persistentDataPath = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Application.persistentDataPath);
            Scenes.Register(handphone);
            Engine.Begin("splash");
        }

        public bool Ended => Engine.quitRequested;

        // Runs one command; false when the program should end.
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string arg = words.Length > 1 ? words[1] : "";
            // A name may hold spaces ("Main Camera"): all the words, or all but the last value.
            string name = string.Join(" ", words.Skip(1)), named = string.Join(" ", words.Skip(1).SkipLast(1));
            string last = words[^1];
            switch (words[0])
            {
                case "quit": return false;
                case "wait": Run(Number(arg) ?? 0); break;
                case "press": Press(name); break;
                case "click": Click(name, 0); break;
                case "rclick": Click(name, 1); break;
                case "key": Key(arg); break;
                case "slide": Slide(named, last); break;
                case "toggle": Toggle(named, last == "on"); break;
                case "type": Type(arg, string.Join(" ", words.Skip(2))); break;
                case "tap": Tap(name); break;
                case "swipe": Swipe(named, last); break;
                case "screen": Screen(); break;
                case "show": Show(name); break;
                default: Say($"unknown command '{words[0]}'"); break;
            }
            return !Ended;
        }

        void Say(string message) => output.WriteLine("[player] " + message);

        static float? Number(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : null;

        void Run(float seconds)
        {
            // Unity advances by real elapsed time. Here each frame is one fixed FrameTime step, so
            // a wait becomes seconds / FrameTime frames, rounded to the nearest whole count. It
            // stops early once the game has asked to quit.
            for (int i = (int)Math.Round(seconds / Engine.FrameTime); i > 0 && !Ended; i--) Engine.Step();
        }

        void Frame(Action input)
        {
            // Input is cleared before and after the one frame. Whatever the command sets is seen
            // only during that frame, unlike Unity, where a held key or button stays held until
            // released.
            Input.Clear();
            input();
            Engine.Step();
            Input.Clear();
        }

        // ---- finding objects ----

        static string PathOf(GameObject go) => go.transform.parent ? PathOf(go.transform.parent.gameObject) + "/" + go.name : go.name;

        // NAME is an object's name or the end of its path; an active match is preferred.
        GameObject Find(string name, bool onScreen)
        {
            var matches = Engine.objects.Where(o => !o.destroyed && (PathOf(o) == name || PathOf(o).EndsWith("/" + name))).ToList();
            GameObject found = matches.FirstOrDefault(o => o.activeInHierarchy) ?? matches.FirstOrDefault();
            if (found == null) Say($"no object named {name}");
            else if (onScreen && !found.activeInHierarchy) Say($"{name} is not on screen");
            else return found;
            return null;
        }

        T Part<T>(string name) where T : Component
        {
            GameObject go = Find(name, true);
            T part = go ? go.GetComponent<T>() : null;
            if (go && !part) Say($"{name} has no {typeof(T).Name}");
            return part;
        }

        static Vector3 ScreenPoint(GameObject go) => UnityEngine.Camera.main.WorldToScreenPoint(go.transform.position);

        // ---- input ----

        void Press(string name)
        {
            Button button = Part<Button>(name);
            if (button == null) return;
            // Unlike a click in Unity, this calls the handler directly, with no pointer event or
            // raycast; then it runs one more frame.
            Frame(() => button.onClick?.Invoke());
            Engine.Step();
        }

        void Click(string name, int mouseButton)
        {
            GameObject go = Find(name, true);
            if (!go) return;
            Vector3 p = ScreenPoint(go);
            // The button is down for one frame and released in the next, with nothing held in
            // between.
            Frame(() => { Input.mouse = new Vector3(p.x, p.y, 0); Input.held[mouseButton] = Input.pressed[mouseButton] = true; });
            Frame(() => Input.released[mouseButton] = true);
        }

        void Key(string name)
        {
            if (!Enum.TryParse(name, true, out KeyCode key)) { Say($"no key named {name}"); return; }
            // The key is held and pressed for a single frame, and no release is ever set for it.
            Frame(() => { Input.keysHeld.Add(key); Input.keysPressed.Add(key); });
        }

        void Slide(string name, string value)
        {
            Slider slider = Part<Slider>(name);
            if (slider && Number(value) is float v) Frame(() => slider.value = v);
        }

        void Toggle(string name, bool on)
        {
            UnityEngine.UI.Toggle toggle = Part<UnityEngine.UI.Toggle>(name);
            if (toggle) Frame(() => toggle.isOn = on);
        }

        void Type(string name, string text)
        {
            InputField field = Part<InputField>(name);
            if (field) Frame(() => field.text = text);
        }

        // A touch as a phone gives it; the mouse follows the first touch.
        void Touch(TouchPhase phase, Vector2 position, Vector2 delta) => Frame(() =>
        {
            Input.touches.Add(new UnityEngine.Touch { phase = phase, position = position, deltaPosition = delta, deltaTime = Engine.FrameTime });
            Input.mouse = new Vector3(position.x, position.y, 0);
        });

        void Tap(string name)
        {
            GameObject go = Find(name, true);
            if (!go) return;
            Vector3 p = ScreenPoint(go);
            Touch(TouchPhase.Began, new Vector2(p.x, p.y), Vector2.zero);
            Touch(TouchPhase.Ended, new Vector2(p.x, p.y), Vector2.zero);
        }

        // 100 pixels in four moves, then the finger lifts: 0.1 s from the first touch to the last.
        void Swipe(string name, string direction)
        {
            var step = direction switch
            {
                "left" => new Vector2(-25, 0), "right" => new Vector2(25, 0),
                "up" => new Vector2(0, 25), "down" => new Vector2(0, -25), _ => (Vector2?)null,
            };
            GameObject go = step.HasValue ? Find(name, true) : null;
            if (!step.HasValue) Say($"no direction {direction}");
            if (!go) return;
            Vector3 p = ScreenPoint(go);
            var at = new Vector2(p.x, p.y);
            Touch(TouchPhase.Began, at, Vector2.zero);
            for (int i = 0; i < 4; i++) Touch(TouchPhase.Moved, at += step.Value, step.Value);
            Touch(TouchPhase.Ended, at, Vector2.zero);
        }

        // ---- output ----

        static string Format(object v) => v switch
        {
            null => "null",
            UnityEngine.Object o => o ? o.name : "null",
            Delegate d => d.Method.Name,
            float f => f.ToString("0.##", CultureInfo.InvariantCulture),
            string s => '"' + s + '"',
            IEnumerable e when e.Cast<object>().Count() > 10 => $"[{e.Cast<object>().Count()} items]",
            IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
            _ => Convert.ToString(v, CultureInfo.InvariantCulture),
        };

        // What an object shows: texts, images, sprites and renderers; with all, the hidden ones too.
        static IEnumerable<string> Looks(GameObject go, bool all = false)
        {
            foreach (Component c in go.components)
            {
                string look = c switch
                {
                    Text t => $"text \"{t.text}\"",
                    TextMesh t => $"text \"{t.text}\"",
                    Image i => "image" + Sprite(i.sprite) + Colour(i.color),
                    SpriteRenderer s => "sprite" + Sprite(s.sprite) + Colour(s.color),
                    Renderer r => r.GetType().Name,
                    Slider s => "slider " + Format(s.value),
                    UnityEngine.UI.Toggle t => "toggle " + (t.isOn ? "on" : "off"),
                    _ => null,
                };
                bool on = !(c is Behaviour b) || b.enabled;
                if (look != null && (on || all)) yield return on ? look : look + " (off)";
            }
        }

        static string Sprite(UnityEngine.Sprite s) => s ? " " + s.name : "";
        static string Colour(Color c) => c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : " " + c;

        void Screen()
        {
            output.WriteLine($"[screen] {Application.loadedLevelName}");
            foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy && !o.destroyed))
            {
                var looks = Looks(go).ToList();
                if (looks.Count > 0) output.WriteLine($"  {PathOf(go)} {go.transform.position} {string.Join("; ", looks)}");
            }
            foreach (string label in Engine.lastGuiLabels) output.WriteLine($"  [gui] {label}");
        }

        static readonly HashSet<string> Plumbing = new HashSet<string> { "gameObject", "transform", "name", "tag", "animation", "collider", "networkView", "useGUILayout" };

        void Show(string name)
        {
            GameObject go = Find(name, false);
            if (!go) return;
            output.WriteLine($"[show] {PathOf(go)} {(go.activeInHierarchy ? "active" : go.activeSelf ? "inactive parent" : "inactive")} position {go.transform.position} tag {go.tag} layer {go.layer}");
            foreach (Component c in go.components.Where(c => !(c is Transform)))
            {
                var members = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => (f.Name, f.GetValue(c)))
                    .Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.DeclaringType.Assembly == typeof(Component).Assembly && p.GetIndexParameters().Length == 0 && !Plumbing.Contains(p.Name))
                        .Select(p => (p.Name, p.GetValue(c))));
                output.WriteLine($"  {c.GetType().Name}: {string.Join(" ", members.Select(m => m.Name + "=" + Format(m.Item2)))}");
            }
            foreach (Transform child in go.transform.children.SelectMany(Descendants))
            {
                string state = child.gameObject.activeSelf ? "" : " inactive";
                output.WriteLine($"  {PathOf(child.gameObject).Substring(PathOf(go).Length + 1)}{state} {string.Join("; ", Looks(child.gameObject, true))}".TrimEnd());
            }
        }

        static IEnumerable<Transform> Descendants(Transform t) =>
            new[] { t }.Concat(t.children.SelectMany(Descendants));
    }
}
