/*
 * A weapon that rotates in fixed steps within a symmetric range and attacks along its current up
 * direction. Moving or attacking plays a feedback and sets the state to Rotate or Attack. The
 * completion listeners added in Start put the state back to Idle and raise RotateEndEvent or
 * AttackEndEvent. An attack raises TryAttack after the weapon's attack delay, carrying the up
 * vector captured when the attack began.
 */
using System;
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Swords
{
    public enum SwordState
    {
        Idle,
        Attack,
        Rotate
    }

	public class Sword : Weapon
    {
        [Header("Rotation")]
        [SerializeField]
		private MMFeedbackRotation _rotate;

		[SerializeField]
		private MMFeedbacks _rotateFeedack;

        [Header("Attack")]
        [SerializeField]
        private MMFeedbacks _attackFeedback;

		[SerializeField]
		private MMFeedbacks _slashFeedback;

        [SerializeField]
        private int _degreesXMovement = 45;

        [SerializeField]
        private int _maxDegrees = 180;

        [SerializeField]
        private float _defenseThreshold = 0.05f;

        /// <summary>
        /// Accumulated rotation in degrees. Move only applies steps that WouldLeaveRange accepts,
        /// so it stays within -maxDegrees..maxDegrees.
        /// </summary>
        private int _currentRotation;

        private SwordState _swordState;

        public SwordState SwordState => _swordState;

        public int DegreesToMove => _degreesXMovement;

		public event Action RotateEndEvent;
		public event Action AttackEndEvent;
		public event Action StartAttack;

        public override event Action<Vector3, bool> TryAttack;

        void Start()
        {
            _rotateFeedack.Events.OnComplete.AddListener(RotateEnd);
            _attackFeedback.Events.OnComplete.AddListener(AttackEnd);
        }

        protected virtual void RotateEnd()
        {
            _swordState = SwordState.Idle;
            RotateEndEvent?.Invoke();
        }

        protected virtual void AttackEnd()
        {
            _swordState = SwordState.Idle;

            AttackEndEvent?.Invoke();
        }

        public void MoveLeft()
        {
            Move(-_degreesXMovement);
        }

		public void MoveRight()
		{
            Move(_degreesXMovement);
		}

        public virtual void Move(int degreesXMovement)
        {
            if (WouldLeaveRange(degreesXMovement))
            {
                return;
            }

			_swordState = SwordState.Rotate;

            // The rotation curve is remapped from the old angle to the new one, for example from
            // 45 to 0 for a step of -45, so the feedback animates only this step.
            _rotate.RemapCurveZero = _currentRotation;
            _currentRotation += degreesXMovement;
            _rotate.RemapCurveOne = _currentRotation;
            _rotateFeedack.PlayFeedbacks();
        }

        /// <summary>
        /// True when the step would leave the range. With steps of 45 and a max of 180, going from
        /// 135 to 180 is allowed, but 225 is refused.
        /// </summary>
        public bool WouldLeaveRange(int degreesXMovement)
        {
            return _currentRotation + degreesXMovement > _maxDegrees || _currentRotation + degreesXMovement < -_maxDegrees;
        }

		public virtual void Attack()
		{
            // With no stamina left the call is ignored, and the state stays unchanged.
            if (!HasStamina())
            {
                return;
            }

            // The state is set first, so IsDefending already reports false while the delayed hit
            // is pending.
            _swordState = SwordState.Attack;
			_attackFeedback.PlayFeedbacks();
			_slashFeedback?.PlayFeedbacks();
            StartCoroutine(TriggerTryAttack(transform.up));
			ReduceStamina(StaminaAction.Attack);
            StartAttack?.Invoke();
		}

        private IEnumerator TriggerTryAttack(Vector3 transformUp)
        {
            yield return new WaitForSeconds(_attackDelay);
            TryAttack?.Invoke(transformUp, _extraDamageToShields);
        }

        public override bool IsDefending(Vector3 upVector)
        {
            if (_swordState == SwordState.Attack)
            {
                return false;
            }

            // The blade defends when it is nearly perpendicular to the attacker's up vector, that
            // is, when |dot| is below 0.05 by default. For example, a right angle gives 0 and
            // passes, while parallel vectors give 1 and fail.
            var result = Vector3.Dot(transform.up, upVector);
            Debug.Log("Defense score ->" + Mathf.Abs(result));
            Debug.DrawLine(transform.position, upVector, Color.yellow);
            Debug.DrawLine(transform.position, transform.up, Color.blue);
            if (Mathf.Abs(result) < _defenseThreshold)
            {
                return true;
            }

            return false;
        }
    }
}
