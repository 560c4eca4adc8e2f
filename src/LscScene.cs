/*
 * Draws a two-button IMGUI bar with no click handlers, and Start gives each instance a fresh
 * random GUID string kept in guid.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EVVONEX.Protocol;
using EVVONEX.Protocol.Client;

public class LscScene : MonoBehaviour
{
    private string guid;

    private int room_id;

    public string serverUrl = "192.168.1.214:9001";

    void Start()
    {

        // Start runs on every scene load, so guid changes each time.
        guid = System.Guid.NewGuid().ToString();
    }

    
    // Update is called once per frame
    void Update()
    {





    }

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 10, 800, 480));
        GUILayout.BeginHorizontal();


        if (GUILayout.Button("连接"))
        {
        }

        if (GUILayout.Button("同步玩家数据"))
        {
              
        }

        GUILayout.EndHorizontal();
        GUILayout.EndArea();
	}



        private void OnConnectMgrCallback(ActionResult actionResult)
        {

   
    }




}
