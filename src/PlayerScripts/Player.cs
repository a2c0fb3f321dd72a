/*
 * Human-controlled fighter: it defends against the enemy's attacks arriving through EnemyPlace,
 * sends its own weapon attacks there, and mirrors the weapon in each hand into the CurrentWeapons
 * asset. While a chest is ready, a weapon attack or the PlayerSword attack key picks the chest
 * item on that side instead of striking. A chosen non-consumable item becomes the new weapon in
 * that hand. When a weapon is destroyed, the bare _arm is equipped in that hand a frame later if
 * nothing else has filled it.
 */
using System.Collections;
using ScriptableObjects;
using Swords;
using UnityEngine;

namespace PlayerScripts
{
    public class Player : GenericPlayer
    {
        [SerializeField] private PlayerSword _leftSword;
        [SerializeField] private PlayerSword _rightSword;

        [SerializeField] private WeaponsLibrary _weaponsLibrary;
        [SerializeField] private WeaponLibrary _arm;

        [SerializeField] private ChestPlace _chestPlace;

        [SerializeField] private CurrentWeapons _weapons;
        
        protected override void Start()
        {
            // base.Start runs first so inspector weapons are registered before stamina is
            // attached. Both slots must be filled in the inspector, because SetStamina is called
            // on them directly.
            base.Start();
            _enemyPlace.EnemyTryAttack += TryAttack;
            _enemyPlace.PlayerAttackResultEvent += OnAttackResult;
            
            _chestPlace.LeftItemSelected += LeftWeaponSelected;
            _chestPlace.RightItemSelected += RightItemSelected;
            
            _leftSword.ItemSelected += SelectLeftItem;
            _rightSword.ItemSelected += SelectRightItem;
            
            _leftWeapon.SetStamina(_stamina);
            _rightWeapon.SetStamina(_stamina);
            
            _weapons.LeftWeapon = _leftWeapon;
            _weapons.RightWeapon = _rightWeapon;
        }

        private void LeftWeaponSelected(WeaponLibrary obj)
        {
            // A consumable item never replaces the weapon here.
            if (obj.Consumable)
            {
                return;
            }
            
            SetLeftWeapon(CreateWeapon(obj, _leftSword.transform, true));
        }

        private void RightItemSelected(WeaponLibrary obj)
        {
            if (obj.Consumable)
            {
                return;
            }
            
            SetRightWeapon(CreateWeapon(obj, _rightSword.transform));
        }

        private void OnDestroy()
        {
            _enemyPlace.PlayerAttackResultEvent -= OnAttackResult;
            _enemyPlace.EnemyTryAttack -= TryAttack;
            _chestPlace.LeftItemSelected -= LeftWeaponSelected;
            _chestPlace.RightItemSelected -= RightItemSelected;
        }

        protected override void SetLeftWeapon(Weapon leftWeapon)
        {
            base.SetLeftWeapon(leftWeapon);

            _weapons.LeftWeapon = leftWeapon;
            
            // Only swords are linked here to the PlayerSword controller and the shared Stamina; a
            // shield takes the slot without them.
            if (leftWeapon is Sword sword)
            {
                _leftSword.SetSword(sword);
                _leftWeapon.SetStamina(_stamina);
            }
        }
        
        protected override void SetRightWeapon(Weapon rightWeapon)
        {
            base.SetRightWeapon(rightWeapon);

            _weapons.RightWeapon = rightWeapon;
            
            if (rightWeapon is Sword sword)
            {
                _rightSword.SetSword(sword);
                _rightWeapon.SetStamina(_stamina);
            }
        }

        protected override void LeftWeaponOnTryAttack(Vector3 upVector, bool extraDamageToShields)
        {
            // A pending chest turns this attack into picking the left item, so no damage is sent.
            if (_chestPlace.ChestReady())
            {
                _chestPlace.SelectLeftItem();
                return;
            }
            
            _enemyPlace.PlayerAttack(Side.Left, upVector, _leftWeapon.Damage(), extraDamageToShields);
        }

        /// <summary>
        /// Runs from PlayerSword.ItemSelected, which fires when the attack key cannot attack but a
        /// chest is ready.
        /// </summary>
        private void SelectLeftItem()
        {
            if (_chestPlace.ChestReady())
            {
                _chestPlace.SelectLeftItem();
            }
        }

        private void SelectRightItem()
        {
            if (_chestPlace.ChestReady())
            {
                _chestPlace.SelectRightItem();
            }
        }

        protected override void RightWeaponOnTryAttack(Vector3 upVector, bool extraDamageToShields)
        {
            if (_chestPlace.ChestReady())
            {
                _chestPlace.SelectRightItem();
                return;
            }
            
            _enemyPlace.PlayerAttack(Side.Right, upVector, _rightWeapon.Damage(), extraDamageToShields);
        }

        protected override void SendAttackResult(Side attackersSide, AttackResult attackResult)
        {
            _enemyPlace.EnemyAttackResult(attackersSide, attackResult);
        }

        protected override void LeftWeaponDestroying()
        {
            base.LeftWeaponDestroying();
            StartCoroutine(CheckIfNoWeapon(true));
        }

        protected override void RightWeaponDestroying()
        {
            base.RightWeaponDestroying();
            StartCoroutine(CheckIfNoWeapon(false));
        }

        private IEnumerator CheckIfNoWeapon(bool isLeft)
        {
            // The one-frame wait lets a weapon assigned to the slot in the meantime keep it, so
            // the arm is only created if the slot is still empty. Only the side that broke is
            // refilled.
            yield return null;

            if (_rightWeapon == null && !isLeft)
            {
                SetRightWeapon(CreateWeapon(_arm, _rightSword.transform));
            }
            
            if (_leftWeapon == null)
            {
                if (isLeft)
                {
                    SetLeftWeapon(CreateWeapon(_arm, _leftSword.transform, true));
                }
            }
        }

        /// <summary>
        /// The spawner uses this to block attacks while an enemy walks in. Only attacks are
        /// blocked, not sword movement.
        /// </summary>
        public void Disable()
        {
            _leftSword.DisableAttack();
            _rightSword.DisableAttack();
        }
        
        public void Enable()
        {
            _leftSword.EnableAttack();
            _rightSword.EnableAttack();
        }

        /// <summary>
        /// An empty slot reads as 0, so the durability bar shows empty.
        /// </summary>
        public float GetLeftDurabilityPercentage()
        {
            if (_leftWeapon == null)
            {
                return 0;
            }
            
            return _leftWeapon.GetDurabilityPercentage();
        }

        public float GetRightDurabilityPercentage()
        {
            if (_rightWeapon == null)
            {
                return 0;
            }

            return _rightWeapon.GetDurabilityPercentage();
        }
    }
}
