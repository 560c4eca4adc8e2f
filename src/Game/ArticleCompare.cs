/*
 * Orders snakes longest first by synced length; a difference under 1 truncates to zero, so those
 * two count as equal.
 */
using System.Collections.Generic;

namespace Game
{

    public class ArticleCompare : IComparer<SnakeController>
    {

        public int Compare(SnakeController a, SnakeController b)
        {
            return (int)(b.stat.syncLength - a.stat.syncLength);
        }
    }
}
