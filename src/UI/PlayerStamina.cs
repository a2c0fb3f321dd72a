/*
 * Each frame fills one bar from the stamina fraction and another from the booster meter, both
 * scaled by maximum stamina.
 */
using PlayerScripts;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class PlayerStamina : MonoBehaviour
    {
        [SerializeField] private Stamina _stamina;

        [SerializeField] private Image _fillImage;
        [SerializeField] private Image _boosterMinaFillImage;
        
        private void Update()
        {
            _fillImage.fillAmount = _stamina.GetStaminaPercentage();
            _boosterMinaFillImage.fillAmount = _stamina.GetBoosterMinaPercentage();
        }
    }
}
