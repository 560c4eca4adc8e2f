namespace Game
{
    // 0 is no food: a food byte keeps the type in its low four bits.
    public enum FoodType
    {
        Low = 1,
        Middle,
        High,
        Special,
        High1,
    }
}
