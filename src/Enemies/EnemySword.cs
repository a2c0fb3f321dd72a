/*
 * Drives an enemy's sword every frame: once the sword is idle, not parried and a random cooldown
 * has passed, it either rotates the sword one step to a random side or makes it attack. SetSword
 * subscribes to the sword's attack-start, attack-end and rotate-end events, and SwordDestroyed
 * removes those same handlers. Each of those events stamps the action time, and the two end events
 * also draw a fresh cooldown. No action is taken while no sword is set.
 */
using Swords;
using UnityEngine;

namespace Enemies
{
    public class EnemySword : MonoBehaviour
    {
        [SerializeField]
        private Sword _sword;

        [SerializeField]
        private MoreMountains.Feedbacks.MMFeedbacks _slashFeedback;

        [SerializeField]
        private float _maxCooldown = 2f;

        [SerializeField]
        private float _minCooldown = 1f;

        [SerializeField]
        private float _moveChance = 0.8f;

        /// <summary>
        /// Seconds to wait after the last stamp. It is drawn from minCooldown..maxCooldown on
        /// enable and again after each rotation or attack finishes.
        /// </summary>
        private float _currentCooldown;
        private float _lastAction;

        private void OnEnable()
        {
            _currentCooldown = UnityEngine.Random.Range(_minCooldown, _maxCooldown);
        }

        public void SetSword(Sword sword)
        {
            _sword = sword;
            _sword.AttackEndEvent += AttackEnd;
            _sword.StartAttack += Attack;
            _sword.RotateEndEvent += RotateEnd;
        }

        public void SwordDestroyed()
        {
            if (_sword == null)
            {
                return;
            }
            _sword.AttackEndEvent -= AttackEnd;
            _sword.StartAttack -= Attack;
            _sword.RotateEndEvent -= RotateEnd;
        }

        bool CanDoAction()
        {
            if (_sword != null
                && _sword.SwordState == SwordState.Idle
                && Time.time - _lastAction > _currentCooldown
                && !_sword.IsParried)
            {
                return true;
            }

            return false;
        }

        void Update()
        {
            ManageSword();
        }

        private void ManageSword()
        {
            if (CanDoAction())
            {
                // With the default 0.8, any draw of 0.8 or less rotates, so roughly four actions
                // in five are moves rather than attacks.
                if (Random.Range(0f, 1f) <= _moveChance)
                {
                    MoveRandom();
                }
                else
                {
                    _sword.Attack();
                }
            }
        }

        private void MoveRandom()
        {
            // The integer Range excludes 2, so this gives 0 or 1, which maps to -1 or +1.
            int side = UnityEngine.Random.Range(0, 2) * 2 - 1;
            int dir = _sword.DegreesToMove * side;

            // go the other way if need to choose a wall
            if (_sword.WouldLeaveRange(dir))
            {
                // Near a limit this picks the other side instead; Move checks the range again and
                // ignores the step if that side is out too.
                dir *= -1;
            }

            _sword.Move(dir);
        }

        private void Attack()
        {
            // Stamped at attack start as well as at attack end, so the cooldown always counts from
            // the latest of these events.
            _lastAction = Time.time;
            if (_slashFeedback != null)
            {
                _slashFeedback.transform.rotation = _sword.transform.rotation;
                _slashFeedback.PlayFeedbacks();
            }
        }

        private void AttackEnd()
        {
            _lastAction = Time.time;
            _currentCooldown = UnityEngine.Random.Range(_minCooldown, _maxCooldown);
        }

        private void RotateEnd()
        {
            _lastAction = Time.time;
            _currentCooldown = UnityEngine.Random.Range(_minCooldown, _maxCooldown);
        }
    }
}
