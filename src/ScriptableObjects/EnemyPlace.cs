/*
 * Shared asset that relays combat between sides. Callers report an attack attempt or its outcome
 * through one of four methods, and each method raises its matching event with the same arguments,
 * tagged with the Side it concerns. With no subscribers, a call does nothing.
 */
using Enemies;
using System;
using UnityEngine;

namespace ScriptableObjects
{
	public enum Side
	{
		Left,
		Right
	}

    [CreateAssetMenu(fileName = "EnemyPlace", menuName = "Duelity/EnemyPlace")]
    public class EnemyPlace : ScriptableObject
    {
		[SerializeField]
		private EnemiesLibrary _enemiesLibrary;

		public event Action<Side, AttackResult> PlayerAttackResultEvent;
		public event Action<Side, AttackResult> EnemyAttackResultEvent;

		/// <summary>
		/// Arguments are the side, the attacker's up vector, the damage, and whether shields take
		/// extra damage.
		/// </summary>
		public event Action<Side, Vector3, int, bool> EnemyTryAttack;
        public event Action<Side, Vector3, int, bool> PlayerTryAttack;

        public void PlayerAttackResult(Side side, AttackResult attackResult)
        {
            PlayerAttackResultEvent?.Invoke(side, attackResult);
        }

        public void PlayerAttack(Side side, Vector3 upVector, int damage, bool extraDamageToShields)
        {
            PlayerTryAttack?.Invoke(side, upVector, damage, extraDamageToShields);
        }

        public void EnemyAttackResult(Side side, AttackResult attackResult)
        {
            EnemyAttackResultEvent?.Invoke(side, attackResult);
        }

        public void EnemyAttack(Side side, Vector3 upVector, int damage, bool extraDamageToShields)
        {
            EnemyTryAttack?.Invoke(side, upVector, damage, extraDamageToShields);
        }
    }

    public enum AttackResult
    {
        Defended, 
        Damage,
        Parry
    }
}
