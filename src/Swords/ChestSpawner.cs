/*
 * Creates a chest as a child of this object and starts its walk between the two given transforms;
 * every call makes a new chest.
 */
using Enemies;
using UnityEngine;

namespace Swords
{
    public class ChestSpawner : MonoBehaviour
    {
        [SerializeField]
        private Chest _chest;

        [SerializeField]
        private ChestPlace _chestPlace;

        [SerializeField]
        private EnemySpawner _enemySpawner;

        public void SpawnChest(Transform origin, Transform destination)
        {
            var chest = Instantiate(_chest, transform);
            chest.Start(origin, destination);
        }
    }
}
