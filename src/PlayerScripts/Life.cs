/*
 * Tracks a fighter's hit points, counting down from MaxLife, and raises Dead on damage that leaves
 * them at or below zero.
 */
using System;
using UnityEngine;

namespace PlayerScripts
{
    public class Life : MonoBehaviour
    {
        [SerializeField] private int MaxLife;
        private int _currentLife;
        public int CurrentHealth => _currentLife;
        public int MaxHealth => MaxLife;

        public event Action Dead;

        void Start()
        {
            _currentLife = MaxLife;
        }

        public void DoDamage(int damage)
        {
            _currentLife -= damage;

            // At 10 life, three hits of 6 raise Dead on the second hit and again on the third.
            if (_currentLife <= 0)
            {
                Dead?.Invoke();
            }
        }

        public float GetLifePercentage()
        {
            return (float)_currentLife / MaxLife;
        }
    }
}
