/*
 * Each frame shows the player's life as a fill fraction and, if the text fields are assigned,
 * shows current and maximum health as text.
 */
using PlayerScripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class PlayerLife : MonoBehaviour
    {
        [SerializeField] private Life _playerLife;
        
        [SerializeField] private Image _fillImage;
        [SerializeField] private TextMeshProUGUI _currentHealth;
        [SerializeField] private TextMeshProUGUI _maxHealth;

        private void Update()
        {
            _fillImage.fillAmount = _playerLife.GetLifePercentage();

            // Unity's bool conversion skips an unassigned or destroyed text field, so both labels
            // are optional.
            if (_currentHealth)
            {
                _currentHealth.text = _playerLife.CurrentHealth.ToString();
            }
            
            if (_maxHealth)
            {
                _maxHealth.text = _playerLife.MaxHealth.ToString();
            }
        }
    }
}
