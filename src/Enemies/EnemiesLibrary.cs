/*
 * Asset holding enemy prefabs; GetRandomEnemy picks one uniformly, because integer Random.Range
 * excludes the upper bound.
 */
using UnityEngine;

namespace Enemies
{
    [CreateAssetMenu(fileName = "EnemiesLibrary", menuName = "Duelity/EnemiesLibrary")]
    public class EnemiesLibrary : ScriptableObject
    {
        public Enemy[] Enemies = new Enemy[] { };

        public Enemy GetRandomEnemy()
        {
            return Enemies[Random.Range(0,Enemies.Length)];
        }
    }
}
