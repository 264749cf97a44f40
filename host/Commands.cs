/*
 * Reads one typed line at a time, splits it into words and dispatches on the first word. Each
 * command either fakes an input or prints the scene as text. Every input action ends with at least
 * one Engine.Step, so the frame reacts before the next command runs. Objects are named by slash
 * paths of names, with a 1-based "#n" suffix added only where siblings share a name. A query
 * matches a path from its end, so a tail of the full path is enough. Find prints why nothing
 * matched, and Show lists the active UI first and then what the main camera sees.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex.Host
{
    /// <summary>
    /// The typed commands: time, touches, buttons and input fields, and what the screen shows.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Read once, when the class is first used; on a 1080×1920 screen this is (540, 960).
        /// </summary>
        static readonly Vector2 CENTRE = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);

        /// <summary>Runs one command line; false once it is quit.</summary>
        public bool Run(string line)
        {
            // Runs of spaces are dropped, so "  tap  10 20 " gives the words tap, 10 and 20.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            try
            {
                switch (words[0])
                {
                    case "quit": return false;
                    case "wait": Engine.Run(Number(words[1])); break;
                    case "click": Click(words[1]); break;
                    // The text is the rest of the line joined by single spaces, so "type a/b hi
                    // there" sets "hi there". With no words after the path, the text is empty.
                    case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
                    // With fewer than two numbers the tap goes to the screen centre, so "tap 5"
                    // also taps the centre.
                    case "tap": Tap(words.Length >= 3 ? new Vector2(Number(words[1]), Number(words[2])) : CENTRE); break;
                    case "tapon": TapOn(words[1]); break;
                    case "hold": Hold(Number(words[1])); break;
                    case "drag": Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4]))); break;
                    case "screen": Console.Write(Show()); break;
                    default: Console.WriteLine("unknown command: " + words[0] + " (wait, click, type, tap, tapon, hold, drag, screen, quit)"); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                // A missing word throws IndexOutOfRangeException and a non-number throws
                // FormatException from Number. Any other exception leaves Run.
                Console.WriteLine("missing or wrong argument: " + line);
            }
            return true;
        }

        /// <summary>
        /// The invariant culture makes "1.5" parse with a dot on any machine, while "1,5" throws
        /// FormatException.
        /// </summary>
        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        #region Paths

        /// <summary>
        /// A null parent stands for the top level, Engine.Roots. Either way the result is built
        /// into a list before it is returned.
        /// </summary>
        static IEnumerable<GameObject> Children(GameObject go) => go == null
            ? Engine.Roots.ToList()
            : go.transform.Cast<Transform>().Select(t => t.gameObject).ToList();

        /// <summary>
        /// Depth-first, with each object before its children and siblings in transform order.
        /// Inactive objects are included.
        /// </summary>
        static IEnumerable<GameObject> Hierarchy(GameObject parent = null)
        {
            foreach (var go in Children(parent))
            {
                yield return go;
                foreach (var child in Hierarchy(go)) yield return child;
            }
        }

        static string Segment(GameObject go)
        {
            var siblings = Children(go.transform.parent?.gameObject).Where(s => s.name == go.name).ToList();
            // If three siblings are named Text, the second becomes "Text#2". A unique name stays
            // bare, so "bPlay#1" never matches a lone bPlay.
            return siblings.Count > 1 ? go.name + "#" + (siblings.IndexOf(go) + 1) : go.name;
        }

        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            // Walks up to the root and inserts each segment at the front, so the path reads from
            // the root down.
            for (var t = go.transform; t != null; t = t.parent) parts.Insert(0, Segment(t.gameObject));
            return string.Join("/", parts);
        }

        static bool Matches(GameObject go, string[] query)
        {
            var t = go.transform;
            // Compares the last query word with the object and earlier words with its ancestors.
            // If the query is longer than the object's depth, it fails when t runs out.
            for (int i = query.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null) return false;
                var q = query[i];
                // A word with '#' must equal the full segment. A word without one is compared with
                // the bare name and so matches any of the same-named siblings.
                if (q.Contains('#') ? Segment(t.gameObject) != q : t.name != q) return false;
            }
            return true;
        }

        /// <summary>The first active object whose path ends with path; says why when there is none.</summary>
        public static GameObject Find(string path)
        {
            var query = path.Split('/');
            var all = Hierarchy().Where(go => Matches(go, query)).ToList();
            var found = all.FirstOrDefault(go => go.activeInHierarchy);
            // Inactive matches still count, which separates "hidden" from "no object". In both
            // cases null is returned.
            if (found == null) Console.WriteLine(all.Count > 0 ? path + " is hidden" : "no object " + path);
            return found;
        }

        #endregion

        #region Input

        void Click(string path)
        {
            var go = Find(path);
            if (go == null) return;
            var button = go.GetComponent<Button>();
            if (button == null) Console.WriteLine(path + " is not a button");
            else if (!button.interactable) Console.WriteLine(path + " is not interactable");
            else
            {
                // Invokes the listeners directly, without a touch, then runs one frame.
                button.onClick.Invoke();
                Engine.Step();
            }
        }

        void Type(string path, string text)
        {
            var go = Find(path);
            if (go == null) return;
            var field = go.GetComponent<InputField>();
            if (field == null) { Console.WriteLine(path + " is not an input field"); return; }
            field.text = text;
            // Sets the text, then raises end-of-edit with that same text, as when a user finishes
            // typing.
            field.onEndEdit.Invoke(text);
            Engine.Step();
        }

        void Touch(TouchPhase phase, Vector2 position)
        {
            Input.SetTouch(phase, position);
            // One touch state per frame, so each phase is seen in its own frame.
            Engine.Step();
        }

        void Tap(Vector2 position)
        {
            Touch(TouchPhase.Began, position);
            Touch(TouchPhase.Ended, position);
        }

        void TapOn(string path)
        {
            var go = Find(path);
            if (go == null) return;
            var collider = go.GetComponent<Collider>();
            // Aims at the world centre of a box or sphere collider. Any other object is aimed at
            // by its transform position.
            var point = collider is BoxCollider box ? go.transform.TransformPoint(box.center)
                : collider is SphereCollider sphere ? go.transform.TransformPoint(sphere.center) : go.transform.position;
            var screen = Camera.main.WorldToScreenPoint(point);
            // A z of zero or less means the point is behind the camera. Points outside the screen
            // rectangle are also refused.
            if (screen.z <= 0 || screen.x < 0 || screen.y < 0 || screen.x > UnityEngine.Screen.width || screen.y > UnityEngine.Screen.height)
                Console.WriteLine(path + " is not on screen");
            else
                Tap(screen);
        }

        void Hold(float seconds)
        {
            Touch(TouchPhase.Began, CENTRE);
            // The touch stays down at the centre for the given seconds, with no Moved phase.
            Engine.Run(seconds);
            Touch(TouchPhase.Ended, CENTRE);
        }

        void Drag(Vector2 from, Vector2 to)
        {
            const int STEPS = 10;
            Touch(TouchPhase.Began, from);
            // Ten Moved frames step evenly toward the target, and the tenth lands exactly on it.
            // From (0,0) to (100,50), step 3 is at (30,15).
            for (int i = 1; i <= STEPS; i++)
                Touch(TouchPhase.Moved, new Vector2(from.x + (to.x - from.x) * i / STEPS, from.y + (to.y - from.y) * i / STEPS));
            Touch(TouchPhase.Ended, to);
        }

        #endregion

        /// <summary>The active UI, then the world that the main camera sees.</summary>
        public static string Show()
        {
            // Each object gives at most one UI line, in the order InputField, Button, Text, Image.
            // A button's own Image is therefore not listed, but its child label Text is.
            var lines = new List<string>();
            var active = Hierarchy().Where(go => go.activeInHierarchy).ToList();
            foreach (var go in active)
            {
                var path = PathOf(go);
                var input = go.GetComponent<InputField>();
                var button = go.GetComponent<Button>();
                var text = go.GetComponent<Text>();
                if (input != null) lines.Add("Input " + path + ": " + input.text);
                else if (button != null) lines.Add("Button " + path + (button.interactable ? "" : " (off)"));
                else if (text != null) lines.Add("Text " + path + ": " + text.text.Replace("\n", "\\n"));
                else if (go.GetComponent<Image>() != null) lines.Add("Image " + path);
            }
            // The world pass keeps only objects with a Renderer or TextMesh whose position
            // projects onto the screen. It shows each position, its y rotation in whole degrees
            // and any TextMesh text, and it is skipped when there is no main camera.
            var cam = Camera.main;
            foreach (var go in active)
            {
                if (cam == null || (go.GetComponent<Renderer>() == null && go.GetComponent<TextMesh>() == null)) continue;
                var p = go.transform.position;
                var s = cam.WorldToScreenPoint(p);
                if (s.z <= 0 || s.x < 0 || s.y < 0 || s.x > UnityEngine.Screen.width || s.y > UnityEngine.Screen.height) continue;
                var mesh = go.GetComponent<TextMesh>();
                lines.Add("Object " + PathOf(go) + " " + p + " " + Mathf.Round(go.transform.eulerAngles.y) + (mesh != null ? " \"" + mesh.text.Replace("\n", "\\n") + "\"" : ""));
            }
            // The trailing newline makes Console.Write end the block, and even an empty screen
            // prints one blank line.
            return string.Join("\n", lines) + "\n";
        }
    }
}
