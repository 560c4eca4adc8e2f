/*
 * Exposes Unity's persistent data folder through a static read-only property.
 */
using UnityEngine;

public class Toolkit
{
    public static string persistentDataPath
    {
        get { return Application.persistentDataPath; }
    }
}
