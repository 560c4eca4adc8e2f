/*
 * Holds the snake colour table and picks food colours from it. Awake publishes the instance in
 * current, random food indexes are drawn from at most the first 16 colours, and any index outside
 * that range reads as white.
 */
using Game;
using UnityEngine;

public class ColorPool : MonoBehaviour
{
    // 食物颜色序号存在4位里，只取前16种
    private const int FoodColorCount = 16;

    public static ColorPool current;

    public Color[] snakeColor = GameConfig.colorPool;

    void Awake()
    {
        current = this;
    }

    public int getRandomFoodColorIndex()
    {
        return Random.Range(0, Mathf.Min(FoodColorCount, snakeColor.Length));
    }

    public Color getFoodColorWithIndex(int index)
    {
        if (index >= 0 && index < FoodColorCount && index < snakeColor.Length)
        {
            return snakeColor[index];
        }
        return Color.white;
    }
}
