// Stand-in for the immediate-mode GUI: a button answers the console's click that names its label.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static string s_Clicked;
        internal static List<string> s_Labels = new List<string>();

        // The label the next OnGUI pass reports as clicked.
        public static void Click(string label)
        {
            s_Clicked = label;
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
            return text;
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            return text;
        }

        public static string PasswordField(Rect position, string password, char maskChar, int maxLength)
        {
            return password;
        }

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
            Debug.Log("LoadScene " + sceneName);
        }
    }
}
