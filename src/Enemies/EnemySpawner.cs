/*
 * Runs the game as a sequence of rounds, each spawning either an enemy or a chest. The next round
 * starts when the enemy dies or when a chest item is picked on either side. StartGame begins the
 * first round, and the kill count is kept for the end screen.
 */
using Swords;
using UnityEngine;

namespace Enemies
{
    public class EnemySpawner : MonoBehaviour
    {
        [SerializeField] private EnemiesLibrary _enemiesLibrary;
        [SerializeField] private ChestPlace _chestPlace;
        [SerializeField] private Transform _spawnPosition;
        [SerializeField] private Transform _enemyDestination;
        [SerializeField] private Transform _chestDestination;
        [SerializeField] private PlayerScripts.Player _player;
        [SerializeField] private Chest _chest;

        [SerializeField] private int _chestRounds = 2; //La cantidad de rondas hasta que aparece un chest

        private int _currentRound;
        private int _enemiesKilled;
        
        private Enemy _enemy;

        public bool GameStarted;

        private void Start()
        {
            _chestPlace.LeftItemSelected += ItemSelected;
            _chestPlace.RightItemSelected += ItemSelected;
        }

        private void OnDestroy()
        {
            _chestPlace.LeftItemSelected -= ItemSelected;
            _chestPlace.RightItemSelected -= ItemSelected;
        }

        private void ItemSelected(WeaponLibrary obj)
        {
            NextStep();
        }

        public void StartGame()
        {
            // A second call is ignored, so the rounds are only started once.
            if (GameStarted)
            {
                return;
            }
            
            GameStarted = true;
            NextStep();
        }

        private void SpawnEnemy()
        {
            _enemy = Instantiate(_enemiesLibrary.GetRandomEnemy(), _spawnPosition);
            // Subscribing before _enemy.Start, and before Unity calls the enemy's own Start, lets
            // Enemy forward EnemyDied into its Life.
            _enemy.EnemyDied += EnemyOnEnemyDied;
            _enemy.EnemyReady += EnemyReady;
            
            _enemy.Start(_spawnPosition, _enemyDestination);
            // Player attacks stay off until EnemyReady fires at the end of the walk-in.
            _player.Disable();
        }
        
        private void SpawnChest()
        {
            var chest = Instantiate(_chest, _chestDestination);
            chest.Start(_spawnPosition, _chestDestination);
        }

        private void EnemyReady()
        {
            _player.Enable();
        }

        private void EnemyOnEnemyDied()
        {
            _enemy.EnemyDied -= EnemyOnEnemyDied;
            _enemy.EnemyReady -= EnemyReady;
            Destroy(_enemy.gameObject);
            
            // Only enemy deaths are counted, so chest rounds leave _enemiesKilled unchanged.
            _enemiesKilled++;
            NextStep();
        }

        /// <summary>
        /// With _chestRounds = 2, rounds 1, 3 and 5 spawn enemies and rounds 2 and 4 spawn chests.
        /// _chestRounds must not be zero, because it is the modulo divisor.
        /// </summary>
        private void NextStep()
        {
            _currentRound++;
            
            if (_currentRound % _chestRounds == 0)
            {
                SpawnChest();
            }
            else
            {
                SpawnEnemy();
            }
        }

        public string GetEnemiesKilled()
        {
            return _enemiesKilled.ToString();
        }

        public void DisableAll()
        {
            _player?.Disable();
            _enemy?.Disable();
        }
    }
}
