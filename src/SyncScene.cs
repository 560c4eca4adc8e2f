/*
 * Defines plain position and speed records and a scene singleton that advances the logical pos of
 * each ScutEntity in its list every frame, separately from the RectTransform that each ScutEntity
 * moves for itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Pos
{
    public float x = 0;

    public float y = 0;
};

public class Speed
{
    public float sx = 0;

    public float sy = 0;

};

public class SyncScene : UnitySceneSingleton<SyncScene>
{
    public Object prefab;

    public RectTransform bg;
    List<ScutEntity> list = new List<ScutEntity>();
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        foreach (ScutEntity scut in list)
        {
            // A per-frame Euler step: with sx 50 and a 0.016 s frame, x rises by 0.8. Every entity
            // in the list needs a non-null pos and speed.
            scut.pos.x = scut.pos.x + scut.speed.sx * Time.deltaTime;
            scut.pos.y = scut.pos.y + scut.speed.sy * Time.deltaTime;

        }

    }


    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 10, 800, 480));
        GUILayout.BeginHorizontal();


        if (GUILayout.Button("离开游戏"))
        {
              
        }

        if (GUILayout.Button("离开游戏"))
        {
              
        }

        if (GUILayout.Button("离开游戏"))
        {
                
        }
        if (GUILayout.Button("离开游戏"))
        {
                
        }
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
