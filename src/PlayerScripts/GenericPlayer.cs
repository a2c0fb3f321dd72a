/*
 * Shared fighter logic for the player and the enemy: it keeps a weapon in each hand, listens to
 * each weapon's attack and destruction events, and resolves attacks aimed at this fighter. An
 * incoming attack is met by the opposite-side weapon during a timed window that ends in a parry, a
 * block or damage to Life. The outcome goes out through the abstract SendAttackResult. Results of
 * this fighter's own attacks come back through OnAttackResult, which wears down the attacking
 * weapon.
 */
using System;
using System.Collections;
using MoreMountains.Feedbacks;
using ScriptableObjects;
using Swords;
using UnityEngine;

namespace PlayerScripts
{
    public abstract class GenericPlayer : MonoBehaviour
    {
        [SerializeField] protected EnemyPlace _enemyPlace;

        [SerializeField] protected Life _life;

        [SerializeField] protected Weapon _leftWeapon;
        [SerializeField] protected Weapon _rightWeapon;

        [SerializeField] protected float _parryTime;
        [SerializeField] protected bool _canParry;
        [SerializeField] protected float _defenseTime;

        [SerializeField] protected Stamina _stamina;
        [SerializeField] private MMFeedbacks _shockFeedback;
        [SerializeField] private MMFeedbacks _damageFeedback;

        public event Action LeftWeaponDestroyed;
        public event Action RightWeaponDestroyed;

        protected virtual void Start()
        {
            if (_leftWeapon != null)
            {
                SetLeftWeapon(_leftWeapon);
            }
            
            if (_rightWeapon != null)
            {
                SetRightWeapon(_rightWeapon);
            }
        }

        protected virtual void SetLeftWeapon(Weapon leftWeapon)
        {
            // Passing the weapon already held keeps it alive, while a different one destroys the
            // old weapon. The argument must not be null, because its events are subscribed next.
            if (_leftWeapon != null && _leftWeapon != leftWeapon)
            {
                _leftWeapon.DestroyWeapon();
            }
            
            _leftWeapon = leftWeapon;
            _leftWeapon.TryAttack += LeftWeaponOnTryAttack;
            _leftWeapon.Destroying += LeftWeaponDestroying;
        }

        protected virtual void LeftWeaponDestroying()
        {
            _leftWeapon.TryAttack -= LeftWeaponOnTryAttack;
            _leftWeapon.Destroying -= LeftWeaponDestroying;
            // The slot is cleared before LeftWeaponDestroyed fires, so listeners see it empty.
            _leftWeapon = null;
            
            LeftWeaponDestroyed?.Invoke();
        }

        protected virtual void SetRightWeapon(Weapon rightWeapon)
        {
            if (_rightWeapon != null && _rightWeapon != rightWeapon)
            {
                _rightWeapon.DestroyWeapon();
            }
            
            _rightWeapon = rightWeapon;
            _rightWeapon.TryAttack += RightWeaponOnTryAttack;
            _rightWeapon.Destroying += RightWeaponDestroying;
        }

        protected Weapon CreateWeapon(WeaponLibrary library, Transform hand, bool isLeft = false)
        {
            var weapon = Instantiate(library.WeaponPrefab, hand);

            // Only a left-hand weapon with a nonzero DegreesOnLeft is rotated: DegreesOnLeft 90
            // with isLeft true calls Rotate(90). Right-hand weapons are never rotated.
            if (library.DegreesOnLeft != 0 && isLeft)
            {
                weapon.Rotate(library.DegreesOnLeft);
            }
            
            return weapon;
        }

        protected virtual void RightWeaponDestroying()
        {
            _rightWeapon.TryAttack -= RightWeaponOnTryAttack;
            _rightWeapon.Destroying -= RightWeaponDestroying;
            _rightWeapon = null;
            
            RightWeaponDestroyed?.Invoke();
        }

        protected abstract void LeftWeaponOnTryAttack(Vector3 upVector, bool extraDamageToShields);
        protected abstract void RightWeaponOnTryAttack(Vector3 upVector, bool extraDamageToShields);

        protected void TryAttack(Side side, Vector3 upVector, int damage, bool extraDamageToShields)
        {
            // Attacker and defender face each other, so an attack from the Left is met by this
            // fighter's right weapon and the reverse. An empty slot there means the hit lands at
            // once.
            var defenseWeapon = side == Side.Left ? _rightWeapon : _leftWeapon;

            if (defenseWeapon == null)
            {
                SuccessfulAttack(side, damage);
                return;
            }

            StartCoroutine(CanDefend(upVector, defenseWeapon, side, damage, extraDamageToShields));
        }

        private void SuccessfulAttack(Side side, int damage)
        {
            _damageFeedback?.PlayFeedbacks();
            _life.DoDamage(damage);
            SendAttackResult(side, AttackResult.Damage);
        }

        private IEnumerator CanDefend(Vector3 upVector, Weapon defenseWeapon, Side attackersSide, int damage, bool extraDamageToShields)
        {
            // The guard is checked every frame for up to _defenseTime. With _parryTime 0.2 and
            // _defenseTime 0.5, guarding and pressing ParryKey at 0.1 s parries, if _canParry is
            // set and stamina is left. A guard first seen at 0.3 s blocks, and no guard by 0.5 s
            // lets the damage through.
            float time = 0;
            while (time < _defenseTime)
            {
                if (defenseWeapon.IsDefending(upVector))
                {
                    if (time < _parryTime)
                    {
                        if (Input.GetKeyDown(defenseWeapon.ParryKey) && _canParry && defenseWeapon.HasStamina())
                        {
                            defenseWeapon.ReduceStamina(StaminaAction.DefendParry);
                            SendAttackResult(attackersSide, AttackResult.Parry);
                            Debug.Log("Rico parry");
                            yield break;
                        }
                    
                        // Inside the parry window without a parry, ParryDefense is called on each
                        // guarded frame and the loop keeps waiting, so a guard held past
                        // _parryTime ends as a block.
                        defenseWeapon.ParryDefense(extraDamageToShields);
                    }
                    else
                    {
                        if (defenseWeapon.HasStamina())
                        {
                            defenseWeapon.ReduceStamina(StaminaAction.Defend);
                            SendAttackResult(attackersSide, AttackResult.Defended);
                        }
                        
                        // A block ends the attack without damage even when no stamina is left;
                        // stamina only decides whether Defended is reported.
                        defenseWeapon.SuccessfulDefense(extraDamageToShields);

                        yield break;
                    }
                }
            
                yield return null;
                // Time is added after the yield, so the first check happens at time 0 in the same
                // frame the attack arrives.
                time += Time.deltaTime;
            }
            
            SuccessfulAttack(attackersSide, damage);
        }

        protected void OnAttackResult(Side side, AttackResult result)
        {
            // Side is the attacker's side here, so it names the weapon of this fighter that made
            // the attack. If that slot has emptied since, nothing happens.
            var weapon = GetWeapon(side);

            if (weapon == null)
            {
                return;
            }
            
            weapon.ReduceDurability(result);
            
            switch (result)
            {
                case AttackResult.Defended:
                    weapon.ReduceStamina(StaminaAction.BlockedAttack);
                    break;
                case AttackResult.Parry:
                    _shockFeedback?.PlayFeedbacks();
                    _leftWeapon?.Parry();
                    _rightWeapon?.Parry();
                    break;
                case AttackResult.Damage:
                    break;
            }
        }

        private Weapon GetWeapon(Side side)
        {
            if (side == Side.Right)
            { 
                return _rightWeapon; 
            }
            
            return _leftWeapon;
        }

        protected abstract void SendAttackResult(Side attackersSide, AttackResult attackResult);
    }
}
