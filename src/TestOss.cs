/*
 * Start loads the game config for ROOM_APP and logs GetCurrentCount for sample values from 100 to
 * 180000, each logged as "result,value".
 */
using System.Timers;
using UnityEngine;


public class TestOss : MonoBehaviour
{
    public TestOss()
    {
    }
    void test()
    {
    }
    void Start()
    {
        Game.GameConfig.init(Room.ROOM_APP);

        int length = Game.GameConfig.GetCurrentCount(2000);
        float[] arr = new float[]{ 100, 200, 300, 400, 500, 2000, 5000, 10000, 20000, 50000, 80000,100000,130000,150000,180000 };
        foreach (var item in arr)
        {
            CLogger.Log( Game.GameConfig.GetCurrentCount(item) + "," + item);
        }
    }
    void Update()
    {
        
    }
}
