// The enemy and boss prefabs, with their bullets and effects, as EnemyPrefab lists them.
namespace Play
{
    public static class Enemies
    {
        /// <summary>Fills the scene's EnemyPrefab list: one prefab for each EnemyType.</summary>
        public static void Fill(EnemyPrefab enemyPrefab)
        {
        }
    }
}
