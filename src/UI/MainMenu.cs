/*
 * Watches the player's Life every frame. Once health is zero or below, it shows the end screen
 * with the spawner's kill count and stops both fighters' attacks. PlayAgain reloads the scene at
 * build index 0.
 */
using Enemies;
using PlayerScripts;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI
{
    public class MainMenu : MonoBehaviour
    {
        private bool _paused = true;

        [SerializeField] private EnemySpawner _enemySpawner;
        [SerializeField] private TextMeshProUGUI _enemiesKilledText;
        [SerializeField] private GameObject _endScreen;
        [SerializeField] private GameObject _pauseMenu;
        [SerializeField] private Life _playerLife;

        public void EnableEndScreen()
        {
            _enemiesKilledText.text = _enemySpawner.GetEnemiesKilled();
            _endScreen.gameObject.SetActive(true);
            _enemySpawner.DisableAll();
        }

        public void PlayAgain()
        {
            SceneManager.LoadScene(0);            
        }

        private void Update()
        {
            // This runs on every frame after death, refreshing the text and disabling the fighters
            // again.
            if (_playerLife.CurrentHealth <= 0)
            {
                EnableEndScreen();
            }
        }
    }
}
