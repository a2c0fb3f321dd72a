/*
 * Base for wielded weapons, tracking durability, optional stamina use and a short-lived parried
 * flag. Blocks, parries and attack results subtract costs taken from DurabilityConfiguration. Once
 * durability reaches zero, the break feedback plays and its completion destroys the weapon, or the
 * weapon is destroyed at once if no feedback is assigned. Destroying is raised just before the
 * GameObject is destroyed. Stamina costs come from StaminaConfiguration and are charged to a
 * Stamina assigned from outside; durability and stamina tracking can each be switched off.
 */
using ScriptableObjects;
using System;
using PlayerScripts;
using UnityEngine;
using MoreMountains.Feedbacks;
using System.Collections;

namespace Swords
{
    /// <summary>
    /// Contract for something that attacks with a direction and an extra-shield-damage flag, and
    /// that announces its own destruction.
    /// </summary>
    public interface IWeapon
    {
        event Action<Vector3, bool> TryAttack;

        event Action Destroying;
    }

	public abstract class Weapon : MonoBehaviour, IWeapon
    {
        [SerializeField]
        private KeyCode _parryKey = KeyCode.S;

        [SerializeField]
        protected float _attackDelay = 0.2f;

        [SerializeField]
        protected float _durability = 25;

        [SerializeField]
        private int _damage;

        [SerializeField]
        private DurabilityConfiguration _durabilityConfiguration;

        [SerializeField]
        private StaminaConfiguration _staminaConfiguration;

        [SerializeField]
        private MMFeedbacks _weaponBreakFeedback;

        [SerializeField]
        private MMFeedbacks _parryFeedback;

        [SerializeField]
        private MMFeedbacks _blockFeedback;

        [SerializeField]
        private Transform _weaponModel;

        [SerializeField]
        protected bool _extraDamageToShields;

        [SerializeField]
        protected bool _hasDurability;

        [SerializeField]
        protected bool _hasStamina;

        protected Stamina _stamina;

        /// <summary>
        /// Starting durability recorded in Awake; it is the denominator of GetDurabilityPercentage.
        /// </summary>
        private float _maxDurability;

        protected bool _parried;

        public abstract event Action<Vector3, bool> TryAttack;
        public abstract bool IsDefending(Vector3 upVector);
        public bool IsParried => _parried;
        public event Action Destroying;
        public KeyCode ParryKey => _parryKey;

        public void SetDurability(bool durability)
        {
            _hasDurability = durability;
        }

        public void SetStamina(bool stamina)
        {
            _hasStamina = stamina;
        }

        void Awake()
        {
            _maxDurability = _durability;
        }

        public bool HasStamina()
        {
            // Without a Stamina or a configuration, or with stamina disabled, attacks are never
            // limited.
            if(_stamina == null || _staminaConfiguration == null || !_hasStamina)
            {
                return true;
            }

			return _stamina.HasStamina();
        }

        public void ReduceStamina(StaminaAction action)
        {
            if(_stamina == null || _staminaConfiguration == null || !_hasStamina)
            {
                return;
            }
            // For example, an Attack with the default configuration removes 30 from the Stamina.
            _stamina.ReduceStamina(_staminaConfiguration.GetStamina(action));
        }

        public void SetStamina(Stamina stamina)
        {
            _stamina = stamina;
        }

        public int Damage()
        {
            return _damage;
        }


        /// <summary>
        /// With the defaults a parry costs 0 durability, or 1 when the attacker deals extra damage
        /// to shields. The parry feedback plays even when durability is off.
        /// </summary>
        public void ParryDefense(bool extraDamageToShields)
        {
            _parryFeedback?.PlayFeedbacks();
            if (_durabilityConfiguration == null || !_hasDurability)
            {
                return;
            }
            _durability -= _durabilityConfiguration.ParryBlock;
            if (extraDamageToShields)
            {
                _durability -= _durabilityConfiguration.ExtraShieldDamage;
            }
            
            DurabilityCheck();
        }

        private void DurabilityCheck()
        {
            // Durability can go below zero; any value at or under zero breaks the weapon.
            if (_durability <= 0 && _hasDurability)
            {
                if (_weaponBreakFeedback != null)
                {
                    // A hit while it plays neither restarts it nor adds a second listener.
                    if (_weaponBreakFeedback.IsPlaying)
                    {
                        return;
                    }
                    _weaponBreakFeedback.Events.OnComplete.AddListener(DestroyWeapon);
                    _weaponBreakFeedback.PlayFeedbacks();
                }
                else
                {
                    DestroyWeapon();
                }
            }
        }

        public void DestroyWeapon()
        {
            Destroying?.Invoke();
            Destroy(gameObject);
        }

        public void SuccessfulDefense(bool extraDamageToShields)
        {
            _blockFeedback?.PlayFeedbacks();
            if (_durabilityConfiguration == null || !_hasDurability)
            {
                return;
            }
            // With the defaults a block costs 2, or 3 with extra shield damage. A 25-durability
            // weapon therefore survives twelve plain blocks (25 - 24 = 1), and the thirteenth
            // takes it to -1 and breaks it.
            _durability -= _durabilityConfiguration.NormalBlock;
            if (extraDamageToShields)
            {
                _durability -= _durabilityConfiguration.ExtraShieldDamage;
            }
            
            DurabilityCheck();
        }

        public void ReduceDurability(AttackResult result)
        {
            if (_durabilityConfiguration == null || !_hasDurability)
            {
                return;
            }
            _durability -= _durabilityConfiguration.GetDurabilityReduce(result);

            DurabilityCheck();
        }

        public float GetDurabilityPercentage()
        {
            // For example, 23 left of 25 gives 0.92; the result is not clamped and can drop below
            // 0.
            return _durability / _maxDurability;
        }

        public void Rotate(float libraryDegreesOnLeft)
        {
            // Adds the given degrees to the model's Y angle, keeping X and Z.
            _weaponModel.rotation = Quaternion.Euler(_weaponModel.rotation.eulerAngles.x, _weaponModel.rotation.eulerAngles.y + libraryDegreesOnLeft, _weaponModel.rotation.eulerAngles.z);
        }

        public void Parry()
        {
            // The flag clears 0.5 seconds later. A second Parry starts another timer, and
            // whichever timer finishes first clears the flag.
            _parried = true;
            StartCoroutine(RemoveParryAfterTime());
        }

        private IEnumerator RemoveParryAfterTime()
        {
            yield return new WaitForSeconds(0.5f);
            _parried = false;
        }

		public float GetSpeed()
		{
			return _attackDelay;
		}
    }
}
