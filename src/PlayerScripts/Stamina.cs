/*
 * Stamina pool that refills at _staminaXSec per second up to _maxStamina. Once it drops to zero or
 * below, normal refill stops and a booster meter fills at _boosterMina per second. When that meter
 * reaches _maxStamina, the pool is restored to full at once.
 */
using UnityEngine;

namespace PlayerScripts
{
    public class Stamina : MonoBehaviour
    {
        [SerializeField] private float _maxStamina = 100;
        [SerializeField] private float _staminaXSec = 5;

        [SerializeField] private float _boosterMina = 25;
        
        private float _currentStamina;
        private float _currentBoosterMina;

        private void Awake()
        {
            _currentStamina = _maxStamina;
        }

        private void Update()
        {
            if (_currentStamina >= _maxStamina)
            {
                _currentStamina = _maxStamina;
                return;
            }

            if (_currentStamina <= 0)
            {
                BoosterMina();
                return;
            }
            
            _currentStamina += _staminaXSec * Time.deltaTime;
        }

        /// <summary>
        /// With the defaults 100 and 25, an emptied pool waits 4 seconds before refilling, and the
        /// meter is reset to 0 afterwards.
        /// </summary>
        private void BoosterMina()
        {
            if (_currentBoosterMina >= _maxStamina)
            {
                _currentStamina = _maxStamina;
                _currentBoosterMina = 0;
                return;
            }
            
            _currentBoosterMina += _boosterMina * Time.deltaTime;
        }

        public bool HasStamina()
        {
            return _currentStamina > 0;
        }

        public void ReduceStamina(float stamina)
        {
            // This can push the value below zero, and HasStamina is false at zero or less.
            _currentStamina -= stamina;
        }

        public float GetStaminaPercentage()
        {
            return _currentStamina/_maxStamina;
        }

        public float GetBoosterMinaPercentage()
        {
            return _currentBoosterMina/_maxStamina;
        }
    }
}
