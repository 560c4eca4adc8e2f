namespace Game
{
    // Index into PoolManager.propPrefab.
    public enum PropType
    {
    }
}
