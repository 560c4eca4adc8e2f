// Stand-in for the phone's screen and touch: reads console verbs between frames and runs the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    // screen | click PATH | type PATH TEXT (or a slider's value) | key KEYCODE | touch X Y | release | wait SECONDS | quit
    public static class PlayerConsole
    {
        static float s_WaitUntil;

        // Runs frames at Application.targetFrameRate until Application.Quit, taking lines from input as they come.
        public static void Run(TextReader input, TextWriter output)
        {
            Queue<string> lines = new Queue<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lock (lines)
                        lines.Enqueue(line);
                lock (lines)
                    lines.Enqueue(null);
            });
            reader.IsBackground = true;
            reader.Start();
            bool inputOpen = true;
            while (!Application.isQuitting)
            {
                System.Diagnostics.Stopwatch frame = System.Diagnostics.Stopwatch.StartNew();
                PlayerLoop.Frame();
                Input.EndFrame();
                while (inputOpen && Time.realtimeSinceStartup >= s_WaitUntil)
                {
                    string line;
                    lock (lines)
                    {
                        if (lines.Count == 0)
                            break;
                        line = lines.Dequeue();
                    }
                    if (line == null)
                        inputOpen = false;
                    else
                        output.Write(Execute(line));
                }
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                int rest = 1000 / fps - (int)frame.ElapsedMilliseconds;
                if (rest > 0)
                    Thread.Sleep(rest);
            }
        }

        public static string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            try
            {
                switch (words[0])
                {
                    case "screen":
                        return Screenshot();
                    case "click":
                        return Click(line.Trim().Substring(6).Trim());
                    case "type":
                        Type(words[1], words.Length > 2 ? words[2] : "");
                        return "";
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                        return "";
                    case "touch":
                        Touch(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                        return "";
                    case "release":
                        Release();
                        return "";
                    case "wait":
                        s_WaitUntil = Time.realtimeSinceStartup + float.Parse(words[1]);
                        return "";
                    case "quit":
                        Application.Quit();
                        return "";
                }
                return "unknown verb: " + words[0] + "\n";
            }
            catch (Exception e)
            {
                return "error: " + e.Message + "\n";
            }
        }

        // PATH:N is the Nth shown object at that path, counting from 1, for the items of a list.
        static GameObject Find(string path)
        {
            int colon = path.LastIndexOf(':');
            int n;
            if (colon > 0 && int.TryParse(path.Substring(colon + 1), out n))
            {
                GameObject[] all = GameObject.FindAll(path.Substring(0, colon));
                if (n < 1 || n > all.Length)
                    throw new ArgumentException("nothing shown at " + path);
                return all[n - 1];
            }
            GameObject go = GameObject.Find(path);
            if (go == null)
                throw new ArgumentException("nothing shown at " + path);
            return go;
        }

        // Into an input field or an OnGUI text field as typed, or a slider's value as dragged to.
        static void Type(string path, string text)
        {
            if (GUI.Type(path, text))
                return;
            GameObject go = Find(path);
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
                slider.value = float.Parse(text);
            else
                go.GetComponent<InputField>().Type(text);
        }

        static string Click(string path)
        {
            if (GameObject.Find(path) == null && GUI.s_Labels.Contains(path))
            {
                GUI.Click(path);
                return "";
            }
            EventSystem.Click(Find(path));
            return "";
        }

        static GameObject s_Touched;

        // The topmost shown object that takes pointer events gets the touch, as a full-screen touch area does.
        static void Touch(Vector2 position)
        {
            bool began = Input.touchCount == 0;
            Input.SetTouch(position, began ? TouchPhase.Began : TouchPhase.Moved);
            if (!began)
                return;
            s_Touched = null;
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
                foreach (MonoBehaviour b in canvas.GetComponentsInChildren<MonoBehaviour>())
                    if (b is IPointerEnterHandler && !(b is Selectable) && !(b is EventTrigger) && b.GetType().Name != "EventTriggerListener")
                        s_Touched = b.gameObject;
            if (s_Touched != null)
                EventSystem.Press(s_Touched, position);
        }

        static void Release()
        {
            Vector2 p = Input.mousePosition;
            Input.SetTouch(p, TouchPhase.Ended);
            if (s_Touched != null)
                EventSystem.Release(s_Touched, p, false);
            s_Touched = null;
        }

        // Every shown window under a canvas, with the texts, inputs and toggles it shows, its coloured images and where they lie, and the path of each.
        public static string Screenshot()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
            {
                if (canvas.transform.parent != null)
                    continue;
                foreach (Transform root in canvas.transform)
                    foreach (Transform window in root)
                        if (window.gameObject.activeInHierarchy)
                            Describe(window, sb);
            }
            for (int i = 0; i < GUI.s_Fields.Count; i++)
                sb.AppendLine(string.Format("[input] field:{0} \"{1}\"", i + 1, GUI.s_Fields[i]));
            foreach (string label in GUI.s_Labels)
                sb.AppendLine("[button] " + label);
            return sb.ToString();
        }

        static void Describe(Transform window, StringBuilder sb)
        {
            sb.AppendLine("== " + window.name);
            foreach (Component c in window.GetComponentsInChildren<Component>())
            {
                string path = c.transform.Path;
                if (c is InputField)
                    sb.AppendLine(string.Format("  {0} [input] \"{1}\"", path, ((InputField)c).text));
                else if (c is Toggle)
                    sb.AppendLine(string.Format("  {0} [{1}]", path, ((Toggle)c).isOn ? "on" : "off"));
                else if (c is Slider)
                    sb.AppendLine(string.Format("  {0} [slider {1}]", path, ((Slider)c).value));
                else if (c is Button)
                    sb.AppendLine(string.Format("  {0} [button]", path));
                else if (c is Text && !string.IsNullOrEmpty(((Text)c).text) && c.GetComponentInParent<InputField>() == null)
                    sb.AppendLine(string.Format("  {0} \"{1}\"", path, ((Text)c).text.Replace("\n", "\\n")));
                else if (c is Image && ((Image)c).color != Color.white)
                    sb.AppendLine(string.Format("  {0} [image {1} at {2}]", path, ((Image)c).color, c.transform.localPosition));
            }
        }
    }
}
