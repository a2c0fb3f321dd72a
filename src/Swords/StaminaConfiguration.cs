/*
 * Asset holding the stamina cost of each StaminaAction; Weapon.ReduceStamina looks up the cost and
 * charges it to the wielder's Stamina.
 */
using UnityEngine;

namespace Swords
{
    public enum StaminaAction
    {
        Defend,
        DefendParry,
        Attack,
        BlockedAttack
    }

    [CreateAssetMenu(fileName = "StaminaConfiguration", menuName = "Duelity/StaminaConfiguration")]
    public class StaminaConfiguration : ScriptableObject
    {
		[SerializeField]
		private int _normalBlock = 20;

		[SerializeField]
		private int _parryBlock = 0;

		[SerializeField]
		private int _attackBlocked = 30;

		[SerializeField]
		private int _successfulAttack = 30;

        public int NormalBlock  => _normalBlock;

        public int ParryBlock => _parryBlock;

        public int AttackBlocked => _attackBlocked;

        public int SuccessfulAttack => _successfulAttack;

        /// <summary>
        /// Maps each action to its configured cost; with the defaults, Defend costs 20 and
        /// DefendParry costs 0. An unlisted value returns 0, and the int costs are widened to
        /// float.
        /// </summary>
        public float GetStamina(StaminaAction action)
        {
            switch (action)
            {
                case StaminaAction.Defend:
                    return _normalBlock;
                case StaminaAction.DefendParry:
                    return _parryBlock;
                case StaminaAction.BlockedAttack:
                    return _attackBlocked;
                case StaminaAction.Attack:
                    return SuccessfulAttack;
                default:
                    return 0;
            }
        }
    }
}
