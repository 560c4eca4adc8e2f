// Stand-in for the immediate-mode GUI: a button answers the console's click that names its label,
// a text field (field:N, the Nth drawn) hands back what the console typed into it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static string s_Clicked;
        internal static List<string> s_Labels = new List<string>();
        internal static List<string> s_Fields = new List<string>();
        static Dictionary<string, string> s_Typed = new Dictionary<string, string>();

        // The label the next OnGUI pass reports as clicked.
        public static void Click(string label)
        {
            s_Clicked = label;
        }

        // What field:N, the Nth text field of the last OnGUI pass, hands back in the next; false if there is none.
        public static bool Type(string field, string text)
        {
            int n;
            if (!field.StartsWith("field:") || !int.TryParse(field.Substring(6), out n) || n < 1 || n > s_Fields.Count)
                return false;
            s_Typed[field] = text;
            return true;
        }

        internal static string Edit(string text, int maxLength)
        {
            string field = "field:" + (s_Fields.Count + 1);
            string typed;
            if (s_Typed.TryGetValue(field, out typed))
            {
                s_Typed.Remove(field);
                text = maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            }
            s_Fields.Add(text);
            return text;
        }

        public static string[] Labels()
        {
            return s_Labels.ToArray();
        }

        internal static bool Pressed(string text)
        {
            s_Labels.Add(text);
            if (s_Clicked != text)
                return false;
            s_Clicked = null;
            return true;
        }

        public static bool Button(Rect position, string text)
        {
            return Pressed(text);
        }

        public static string TextField(Rect position, string text)
        {
            return Edit(text, 0);
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            return Edit(text, maxLength);
        }

        public static string PasswordField(Rect position, string password, char maskChar, int maxLength)
        {
            return Edit(password, maxLength);
        }

        /// <summary>
        /// Draws nothing and, unlike Button, adds nothing to the recorded labels, while Unity draws
        /// the text in the given rectangle.
        /// </summary>
        public static void Label(Rect position, string text)
        {
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return GUI.Pressed(text);
        }

        public static void Label(string text)
        {
        }

        public static void Space(float pixels)
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            // Only logs the name here; Unity's LoadScene actually replaces the current scene with
            // the named one.
            Debug.Log("LoadScene " + sceneName);
        }
    }
}
