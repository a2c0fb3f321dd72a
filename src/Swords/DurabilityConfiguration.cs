/*
 * Asset holding the durability costs a weapon pays for each combat outcome; Weapon reads them
 * through the properties.
 */
using ScriptableObjects;
using UnityEngine;

namespace Swords
{
    [CreateAssetMenu(fileName = "DurabilityConfiguration", menuName = "Duelity/DurabilityConfiguration")]
    public class DurabilityConfiguration : ScriptableObject
    {
		[SerializeField]
		private int _normalBlock = 2;

		[SerializeField]
		private int _parryBlock = 0;

		[SerializeField]
		private int _attackBlocked = 2;

		[SerializeField]
		private int _successfulAttack = 1;

        [SerializeField]
        private int _extraShieldDamage = 1;

        public int NormalBlock  => _normalBlock;

        public int ParryBlock => _parryBlock;

        public int AttackBlocked => _attackBlocked;

        public int SuccessfulAttack => _successfulAttack;

        public int ExtraShieldDamage => _extraShieldDamage;

        /// <summary>
        /// Only a Damage result costs SuccessfulAttack (1 by default). Defended and Parry both fall
        /// through to AttackBlocked (2 by default).
        /// </summary>
        public int GetDurabilityReduce(AttackResult attackResult)
        {
            if (attackResult == AttackResult.Damage)
            {
                return _successfulAttack;
            }

            return _attackBlocked;
        }
    }
}
