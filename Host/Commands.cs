// The typed commands a user (or a test) gives the running app, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

namespace Host
{
    /// <summary>
    /// Turns one typed line into one action on the running app: Split breaks it into words, the
    /// first word picks a handler, and the input commands (click, type, slide, drag, key, touch)
    /// hand their work to Player.Frame so it happens inside a frame, as scene and wait also run
    /// frames.
    /// </summary>
    public static class Commands
    {
        // Runs one command; false means quit.
        public static bool Run(string line, TextWriter output)
        {
            // Words are rejoined with single spaces for object paths, so "click Canvas/About
            // Window/Close" finds "Canvas/About Window/Close" without quotes.
            List<string> words = Split(line);
            // A blank or all-whitespace line does nothing and keeps the session running.
            if (words.Count == 0)
                return true;
            // Only the command name is case-insensitive; arguments keep their case, and object
            // names are matched as typed.
            string name = words[0].ToLowerInvariant();
            // From here words holds just the arguments, which each handler indexes from 0.
            words.RemoveAt(0);
            // Any exception from a handler (unknown object, bad number, missing word) is written
            // to output instead of ending the loop, so one bad line never stops the session.
            try
            {
                switch (name)
                {
                    case "quit":
                    case "exit":
                        return false;
                    case "click":
                        Click(Find(string.Join(" ", words)), output);
                        break;
                    case "type":
                        Type(words, output);
                        break;
                    case "slide":
                        // FindPrefix leaves at least one word for the value; e.g. words
                        // [Canvas/Spacing, View/Slider, 12] try "Canvas/Spacing View/Slider" first
                        // and leave ["12"].
                        Slide(FindPrefix(words, 1, out List<string> value), Number(value[0]));
                        break;
                    case "drag":
                        // Keeping two words makes the last two the x and y of the drag in screen
                        // pixels.
                        Drag(FindPrefix(words, 2, out List<string> delta), new Vector2(Number(delta[0]), Number(delta[1])));
                        break;
                    case "key":
                        // Key names parse case-insensitively as KeyCode members, so "key escape"
                        // gives KeyCode.Escape; an unknown name throws and is reported.
                        Input.PressKey(Enum.Parse<KeyCode>(words[0], true));
                        Player.Frame();
                        break;
                    case "touch":
                        Touch(words);
                        break;
                    case "gravity":
                        // Exactly the first three words are read as x, y and z; extra words are
                        // ignored.
                        Input.gyro.gravity = Vector(words);
                        break;
                    case "plane":
                        ARPlaneManager.FindPlane(Vector(words));
                        break;
                    case "pick":
                        // With no argument the next gallery pick is cleared to null; otherwise the
                        // path is made absolute against the current directory.
                        NativeGallery.NextPick = words.Count == 0 ? null : Path.GetFullPath(string.Join(" ", words));
                        break;
                    case "permit":
                        // A name containing a dot is used as given; a bare one is upper-cased and
                        // prefixed, e.g. "permit camera yes" sets "android.permission.CAMERA" to
                        // granted, and any second word but "yes" (any case) denies.
                        string permission = words[0].Contains('.') ? words[0] : "android.permission." + words[0].ToUpperInvariant();
                        UnityEngine.Android.Permission.Set(permission, words[1].ToLowerInvariant() == "yes");
                        break;
                    case "pref":
                        // The value is every word after the key joined by single spaces; a key
                        // alone stores the empty string.
                        PlayerPrefs.SetString(words[0], string.Join(" ", words.GetRange(1, words.Count - 1)));
                        break;
                    case "wait":
                        // Seconds may be fractional; Wait turns them into whole frames.
                        Wait(Number(words[0]));
                        break;
                    case "scene":
                        SceneManager.LoadScene(words[0]);
                        // Like the input commands, the load is followed by one frame of its own.
                        Player.Frame();
                        break;
                    case "show":
                        // No argument lists every loaded scene; a path lists only that object's
                        // subtree.
                        Show(words.Count == 0 ? null : string.Join(" ", words), output);
                        break;
                    default:
                        output.WriteLine("unknown command: " + name);
                        break;
                }
            }
            catch (Exception e)
            {
                // Reading past the end of words raises ArgumentOutOfRangeException, reported as
                // "missing argument" in place of its own message; e.g. "key" with no name.
                output.WriteLine("error: " + (e is ArgumentOutOfRangeException ? "missing argument" : e.Message));
            }
            // Every command, handled or failed, returns true; only quit and exit return false.
            return true;
        }

        static void Click(GameObject go, TextWriter output)
        {
            // The Button must be on the found object itself, not on a child.
            Button button = go.GetComponent<Button>();
            if (button == null)
                throw new Exception(go.name + " has no Button");
            // A disabled button is reported but the press still runs.
            if (!button.interactable)
                output.WriteLine(go.name + " is disabled");
            Player.Frame(button.Press);
        }

        static void Type(List<string> words, TextWriter output)
        {
            // Keep 0 lets the whole line be the path with empty text left; e.g. "type
            // Canvas/Feedback Window/Content hello world" tries the longest prefix first and, if
            // only the path matches, types "hello world".
            GameObject go = FindPrefix(words, 0, out List<string> rest);
            string text = string.Join(" ", rest);
            InputField field = go.GetComponent<InputField>();
            Text label = go.GetComponent<Text>();
            // An InputField wins over a Text on the same object.
            if (field == null && label == null)
                throw new Exception(go.name + " has no InputField or Text");
            Player.Frame(() =>
            {
                if (field != null)
                    field.text = text;
                else
                    label.text = text;
            });
        }

        /// <summary>
        /// Sets the value, then sends OnEndDrag with a fresh PointerEventData to every end-drag
        /// handler on the slider object, so an EventTrigger end-drag entry there fires as after a
        /// real drag.
        /// </summary>
        static void Slide(GameObject go, float value)
        {
            Slider slider = go.GetComponent<Slider>();
            if (slider == null)
                throw new Exception(go.name + " has no Slider");
            Player.Frame(() =>
            {
                slider.value = value;
                Send<IEndDragHandler>(go, end => end.OnEndDrag(new PointerEventData()));
            });
        }

        static void Drag(GameObject go, Vector2 delta)
        {
            // The drag starts at screen centre whatever the object's position; e.g. on 1080x1920,
            // "drag X 100 0" begins at (540, 960) and moves to (640, 960).
            Vector2 at = new Vector2(Screen.width / 2f, Screen.height / 2f);
            PointerEventData data = new PointerEventData { position = at, pressPosition = at };
            Player.Frame(() =>
            {
                Send<IBeginDragHandler>(go, begin => begin.OnBeginDrag(data));
                // Delta and position change before OnDrag so handlers see the move; delta is
                // zeroed before the end so OnEndDrag sees no further motion.
                data.delta = delta;
                data.position = at + delta;
                Send<IDragHandler>(go, drag => drag.OnDrag(data));
                data.delta = Vector2.zero;
                Send<IEndDragHandler>(go, end => end.OnEndDrag(data));
            });
        }

        // An event to each of the object's components that handles it.
        static void Send<T>(GameObject go, Action<T> handle)
        {
            // Only components on this object receive the event; children and parents are not
            // reached.
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T handler)
                    handle(handler);
            }
        }

        // Frames for that long, paced to real time as on the phone (so network answers arrive in it).
        static void Wait(float seconds)
        {
            // 60 frames a second, rounded up; the small tolerance keeps float error from adding a
            // frame, so 0.5 s gives 30 frames, and zero or negative seconds give none.
            int frames = (int)Math.Ceiling(seconds * 60f - 1e-3f);
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 1; i <= frames; i++)
            {
                Player.Frame();
                // Frame i is due i/60 s after the start; the loop sleeps only when ahead, so slow
                // frames are not skipped to catch up.
                double wait = i / 60.0 - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        static void Touch(List<string> words)
        {
            // An optional third word sets the phase, parsed case-insensitively, e.g. "touch 200
            // 400 ended"; without it the touch Begins.
            TouchPhase phase = words.Count > 2 ? Enum.Parse<TouchPhase>(words[2], true) : TouchPhase.Began;
            // A single touch with finger id 0 at the given screen coordinates.
            Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = new Vector2(Number(words[0]), Number(words[1])), phase = phase });
            Player.Frame();
            // Clearing the touches after the frame makes the touch last exactly one frame.
            Input.SetTouches();
        }

        static void Show(string path, TextWriter output)
        {
            if (path != null)
            {
                // Find only reaches active objects, so an inactive path throws.
                Print(Find(path).transform, 0, output);
            }
            else
            {
                // Every loaded scene is headed by its name, with the active one marked, and its
                // root objects indented one level.
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    Scene scene = SceneManager.GetSceneAt(i);
                    output.WriteLine("[" + scene.name + "]" + (scene.name == SceneManager.GetActiveScene().name ? " (active)" : ""));
                    foreach (GameObject go in scene.GetRootGameObjects())
                        Print(go.transform, 1, output);
                }
            }
            // GUI labels are listed after the tree in both modes.
            foreach (string label in GUI.Labels)
                output.WriteLine("GUI: " + label);
        }

        static void Print(Transform t, int depth, TextWriter output, bool away = false)
        {
            // An object inactive in itself is left out with its whole subtree.
            if (!t.gameObject.activeSelf)
                return;
            // Two spaces of indent per level of depth.
            string line = new string(' ', depth * 2) + t.name;
            Text text = t.GetComponent<Text>();
            // Newlines are escaped so each object stays on one output line.
            if (text != null && text.text != "")
                line += " \"" + text.text.Replace("\n", "\\n") + "\"";
            InputField field = t.GetComponent<InputField>();
            if (field != null)
                line += " [input]";
            Image image = t.GetComponent<Image>();
            if (image != null && image.overrideSprite != null)
                line += image.overrideSprite.name == "" ? " [picture]" : " [sprite " + image.overrideSprite.name + "]";
            RawImage raw = t.GetComponent<RawImage>();
            // The texture's runtime type name is shown, not the texture's own name.
            if (raw != null && raw.texture != null)
                line += " [texture " + raw.texture.GetType().Name + "]";
            Button button = t.GetComponent<Button>();
            if (button != null && !button.interactable)
                line += " (disabled)";
            Slider slider = t.GetComponent<Slider>();
            // Invariant culture keeps a dot as the decimal point whatever the locale.
            if (slider != null)
                line += " = " + slider.value.ToString(CultureInfo.InvariantCulture);
            // Grid cells are not laid out here, so their places (and their children's) mean nothing.
            bool skip = away || t.parent != null && t.parent.GetComponent<GridLayoutGroup>() != null;
            // For a RectTransform the world position is compared with the screen in pixels.
            Vector3 p = t.position;
            // Outside [0, width] x [0, height] counts as off-screen; e.g. a SceneKit.Window,
            // placed at 1.5 screen widths, is marked.
            bool off = t is RectTransform && (p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height);
            if (off && !skip)
                line += " (off-screen)";
            output.WriteLine(line);
            foreach (Transform child in t)
                Print(child, depth + 1, output, skip || off);
        }

        static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
                throw new Exception("no active object at " + path);
            return go;
        }

        // The longest leading words that name an object; `keep` words at least are left over.
        static GameObject FindPrefix(List<string> words, int keep, out List<string> rest)
        {
            // Tries the longest prefix first, e.g. [A, B, 5] with keep 1 tries "A B" then "A";
            // with no more words than keep, the loop never runs and the call throws.
            for (int n = words.Count - keep; n > 0; n--)
            {
                GameObject go = GameObject.Find(string.Join(" ", words.GetRange(0, n)));
                if (go != null)
                {
                    // rest holds every word after the matched prefix, at least keep of them.
                    rest = words.GetRange(n, words.Count - n);
                    return go;
                }
            }
            throw new Exception("no active object at " + string.Join(" ", words));
        }

        static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static Vector3 Vector(List<string> words)
        {
            // Needs three numbers; fewer raise a missing argument, and extra words are ignored.
            return new Vector3(Number(words[0]), Number(words[1]), Number(words[2]));
        }

        // Words split at spaces; "double quotes" keep spaces inside one word.
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                    continue;
                }
                int start = i;
                // A quote opens a word that runs to the next quote, or to the end of the line if
                // none; quotes inside a bare word stay as characters, so a"b remains a"b.
                if (line[i] == '"')
                {
                    int end = line.IndexOf('"', i + 1);
                    if (end < 0)
                        end = line.Length;
                    // e.g. pref name "a  b" yields [pref, name, a  b], keeping the double space;
                    // "" yields an empty word.
                    words.Add(line.Substring(i + 1, end - i - 1));
                    // Jumps past the closing quote, so text right after it starts a new word:
                    // "ab"cd gives [ab, cd].
                    i = end + 1;
                    continue;
                }
                while (i < line.Length && !char.IsWhiteSpace(line[i]))
                    i++;
                words.Add(line.Substring(start, i - start));
            }
            return words;
        }
    }
}
