/*
 * AI opponent built on GenericPlayer. On Start it subscribes to the shared EnemyPlace for the
 * player's attacks and their results, adds a random head and arms both hands with random weapons
 * from _weaponsLibrary. The spawner calls Start(origin, destination) right after instantiating the
 * enemy. That walks it in, and only afterwards enables both EnemySword components and raises
 * EnemyReady. Its weapons' attacks go to EnemyPlace.EnemyAttack, and the outcome of each player
 * attack it defends goes out through PlayerAttackResult. Disable turns the swords off again.
 */
using System;
using System.Collections;
using MoreMountains.Tools;
using PlayerScripts;
using ScriptableObjects;
using Swords;
using UnityEngine;

namespace Enemies
{
    public class Enemy : GenericPlayer
    {
        [SerializeField] private EnemySword _leftSword;
        [SerializeField] private EnemySword _rightSword;

        [SerializeField] private float _spawnWalkDuration = 3f;
        [SerializeField] private float _timeAfterSpawn = 0.5f;

        [SerializeField] private Transform[] _heads;
        [SerializeField] private Transform _headPosition;

        [SerializeField] private WeaponsLibrary _weaponsLibrary;
        
        public event Action EnemyDied;
        public event Action EnemyReady;
        
        protected override void Start()
        {
            base.Start();
            _enemyPlace.EnemyAttackResultEvent += OnAttackResult;
            _enemyPlace.PlayerTryAttack += TryAttack;
            // Adds the handlers EnemyDied has at this moment to Life.Dead, so a handler added to
            // EnemyDied after Start is not forwarded. The spawner subscribes right after
            // Instantiate, before Unity runs this Start.
            _life.Dead += EnemyDied;

            // The swords stay off during the walk-in, and MoveToPosition turns them on.
            _leftSword.enabled = false;
            _rightSword.enabled = false;
            
            Instantiate(_heads[UnityEngine.Random.Range(0, _heads.Length)], _headPosition);
            
            // These random weapons replace any set in the inspector, because base.SetLeftWeapon
            // destroys a different weapon that is already held.
            SetLeftWeapon(CreateWeapon(_weaponsLibrary.GetRandomWeapon(), _leftSword.transform, true));
            SetRightWeapon(CreateWeapon(_weaponsLibrary.GetRandomWeapon(), _rightSword.transform));
        }

        /// <summary>
        /// This overload takes parameters, so it is not Unity's Start message and runs as soon as
        /// the spawner calls it.
        /// </summary>
        public void Start(Transform origin, Transform destination)
        {
            StartCoroutine(MoveToPosition(origin, destination));
        }

        /// <summary>
        /// The delay before the enemy can fight is _spawnWalkDuration plus _timeAfterSpawn, which
        /// is 3 + 0.5 = 3.5 seconds with the defaults.
        /// </summary>
        private IEnumerator MoveToPosition(Transform origin, Transform destination)
        {
            yield return MMTween.MoveTransform(this, transform, origin, destination, null, 0f, _spawnWalkDuration, MMTween.MMTweenCurve.LinearTween, true, true, false);
            yield return new WaitForSeconds(_timeAfterSpawn);
            
            EnemyReady?.Invoke();
            
            _leftSword.enabled = true;
            _rightSword.enabled = true;
        }

        protected void OnDestroy()
        {
            _enemyPlace.EnemyAttackResultEvent -= OnAttackResult;
            _enemyPlace.PlayerTryAttack -= TryAttack;
            _life.Dead -= EnemyDied;
        }

        protected override void SetLeftWeapon(Weapon leftWeapon)
        {
            base.SetLeftWeapon(leftWeapon);
            
            // Both flags are switched off for every enemy weapon, and a Shield then gets
            // SetDurability(true) after the false call.
            leftWeapon.SetDurability(false);
            leftWeapon.SetStamina(false);

            if (leftWeapon is Sword sword)
            {
                _leftSword.SetSword(sword);
            }

            if (leftWeapon is Shield shield)
            {
                shield.SetDurability(true);
            }
        }

        protected override void LeftWeaponDestroying()
        {
            base.LeftWeaponDestroying();
            _leftSword.SwordDestroyed();
        }

        protected override void SetRightWeapon(Weapon rightWeapon)
        {
            base.SetRightWeapon(rightWeapon);
            
            if (rightWeapon is Sword sword)
            {
                _rightSword.SetSword(sword);
            }
            
            rightWeapon.SetDurability(false);
            rightWeapon.SetStamina(false);

            if (rightWeapon is Shield shield)
            {
                shield.SetDurability(true);
            }
        }

        protected override void RightWeaponDestroying()
        {
            base.RightWeaponDestroying();
            _rightSword.SwordDestroyed();
        }

        protected override void LeftWeaponOnTryAttack(Vector3 upVector, bool extraDamageToShields)
        {
            _enemyPlace.EnemyAttack(Side.Left, upVector, _leftWeapon.Damage(), extraDamageToShields);
        }

        protected override void RightWeaponOnTryAttack(Vector3 upVector, bool extraDamageToShields)
        {
            _enemyPlace.EnemyAttack(Side.Right, upVector, _rightWeapon.Damage(), extraDamageToShields);
        }

        protected override void SendAttackResult(Side attackersSide, AttackResult attackResult)
        {
            _enemyPlace.PlayerAttackResult(attackersSide, attackResult);
        }

        public void Disable()
        {
            _leftSword.enabled = false;
            _rightSword.enabled = false;
        }
    }
}
