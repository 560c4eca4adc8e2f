/*
 * Moves its UI element once per physics step by speed scaled by Time.deltaTime, which in
 * FixedUpdate equals the fixed step; with sx 100 and a 0.02 s step, x grows by 2 per step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using EVVONEX.Protocol;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;

public class ScutEntity : MonoBehaviour
{
    public int id;
    public Pos pos;
    public Speed speed;
    void Start()
    {
       

    }

    void FixedUpdate()
    {
        RectTransform rect = GetComponent<RectTransform>();
        // speed has to be assigned before the first step; z is reset to 0 every time.
        rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x + speed.sx * Time.deltaTime, rect.anchoredPosition3D.y + speed.sy * Time.deltaTime, 0);
    }

    // Update is called once per frame
    void Update()



    {

    }
}
