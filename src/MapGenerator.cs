/*
 * Tiles the background with copies of one sprite: Start builds a template object on the BG sorting
 * layer, and GenerateMap clones it over a grid sized from GameConfig.mapRadius. All tiles are
 * parented to tailhandler and listed in mapTails.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapGenerator : MonoBehaviour
{
    private const float mapTailX = 65.9f;
    private const float mapTailY = 58.6f;
    private const float tailScale = 1.5f;
    private bool hasMpa = false;
    public Sprite mapTail;
    private Vector2 center = Vector2.zero;
    int x = Mathf.CeilToInt(Game.GameConfig.mapRadius / tailScale / mapTailX);
    int y = Mathf.CeilToInt(Game.GameConfig.mapRadius / tailScale / mapTailY);
    public GameObject circlePrefab;
    public GameObject circleOutPrefab;
    public Transform tailhandler;
    private List<Transform> mapTails = new List<Transform>(3200);

    float timer;

    void Start()
    {
        // Recomputed here so the grid uses mapRadius as it is at Start rather than at
        // construction; for example, a radius of 300 gives x = ceil(300 / 1.5 / 65.9) = 4, so the
        // loop below makes 2*4+1 = 9 columns.
        x = Mathf.CeilToInt(Game.GameConfig.mapRadius / tailScale / mapTailX);
        y = Mathf.CeilToInt(Game.GameConfig.mapRadius / tailScale / mapTailY); ;

        GameObject template = new GameObject();
        mapTails.Add(template.transform);
        template.AddComponent<SpriteRenderer>();
        template.GetComponent<SpriteRenderer>().sprite = mapTail;
        template.transform.localScale = Vector3.one;
        template.transform.position = Vector3.zero;
        template.GetComponent<SpriteRenderer>().sortingLayerName = "BG";
        GenerateMap(template);
    }

    public void GenerateMap(GameObject item)
    {
        item.transform.SetParent(tailhandler);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(32.95f, 29.3f, 0);
        for (int i = 0; i <= 2 * x; i++)
        {
            for (int j = 0; j <= 2 * y; j++)
            {
                // Cell (0,0) gets no clone; the template object, placed there above, remains in
                // mapTails.
                if (i == 0 && j == 0) continue;
                // The added offsets are half the tile step on each axis.
                Vector3 pos = new Vector3(mapTailX * i + 32.95f, mapTailY * j + 29.3f, 0);
                GameObject tile = Instantiate(item, pos, Quaternion.identity);
                mapTails.Add(tile.transform);
                tile.transform.SetParent(tailhandler);
                // Set after parenting so that pos is taken relative to tailhandler rather than as
                // a world position.
                tile.transform.localPosition = pos;
                tile.transform.localScale = Vector3.one;
            }
        }
        hasMpa = true;
    }

    void Update()
    {
    }
}
