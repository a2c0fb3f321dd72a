/*
 * A spawned chest walks from an origin to a destination, opens, and offers two random weapons from
 * the library, one on each side. After the opening animation finishes, it fills the left and right
 * info panels, comparing each offer with the weapon currently held on that side. Only then does it
 * hand both offers to the shared ChestPlace, which makes them selectable. Choosing either side
 * raises a ChestPlace event that destroys this chest.
 */
using System.Collections;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using PlayerScripts;
using UnityEngine;

namespace Swords
{
    public class Chest : MonoBehaviour
    {
        [SerializeField]
        private WeaponsLibrary _weaponsLibrary;

        [SerializeField]
        private ChestPlace _chestPlace;

        [SerializeField]
        private float _spawnWalkDuration = 3f;

        [SerializeField]
        private float _timeAfterSpawn = 0.5f;

        [SerializeField]
        private MMFeedbacks _openAnimation;

        [SerializeField]
        private MMFeedbacks _leftAnimation;

        [SerializeField]
        private MMFeedbackPosition _leftAnimationPosition;

        [SerializeField]
        private MMFeedbacks _rightAnimation;

        [SerializeField]
        private MMFeedbackPosition _rightAnimationPosition;

        [SerializeField]
        private CanvasWeaponInfo _leftWeaponInfo;

        [SerializeField]
        private CanvasWeaponInfo _rightWeaponInfo;

        [SerializeField]
        private CurrentWeapons _currentWeapons;

        void Start()
        {
            _chestPlace.LeftItemSelected += DestroyMe;
            _chestPlace.RightItemSelected += DestroyMe;
        }

        private void OnDestroy()
        {
            _chestPlace.LeftItemSelected -= DestroyMe;
            _chestPlace.RightItemSelected -= DestroyMe;

        }

        private void DestroyMe(WeaponLibrary obj)
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Unity's own callback is the parameterless Start above; this overload has to be called
        /// explicitly, as ChestSpawner does right after instantiating.
        /// </summary>
        public void Start(Transform origin, Transform destination)
        {
            StartCoroutine(MoveToPosition(origin, destination));
        }

        private IEnumerator MoveToPosition(Transform origin, Transform destination)
        {
            // move
            yield return MMTween.MoveTransform(this,
                                               transform,
                                               origin, 
                                               destination,
                                               null,
                                               durationTween: _spawnWalkDuration);

            // wait
            yield return new WaitForSeconds(_timeAfterSpawn);

            // open
            _openAnimation.PlayFeedbacks();

            // The two draws are independent, so both sides can offer the same entry.
            var leftWeapon = _weaponsLibrary.GetRandomWeapon();
            var rightWeapon = _weaponsLibrary.GetRandomWeapon();

            // initializa weapon visuals
            var left = Instantiate(leftWeapon.WeaponPrefab, transform);
            var right = Instantiate(rightWeapon.WeaponPrefab, transform);

            // Pointing the position feedbacks at the new instances is what makes the left and
            // right animations move the spawned weapon models.
            _leftAnimationPosition.AnimatePositionTarget = left.gameObject;
            _rightAnimationPosition.AnimatePositionTarget = right.gameObject;

            _leftAnimation.PlayFeedbacks();
            _rightAnimation.PlayFeedbacks();

            // Yielding 0 waits one frame per check, so the panels and items are set only after the
            // opening animation has stopped.
            while (_openAnimation.IsPlaying)
            {
                yield return 0;
            }

            _leftWeaponInfo.Configure(_currentWeapons.LeftWeapon, leftWeapon.WeaponPrefab);
            _rightWeaponInfo.Configure(_currentWeapons.RightWeapon, rightWeapon.WeaponPrefab);
            // This is set last, so ChestReady stays false and selections are ignored while the
            // chest is still walking or opening.
            _chestPlace.SetItems(leftWeapon, rightWeapon);
        }
    }
}
