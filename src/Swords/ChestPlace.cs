/*
 * Shared asset that holds the pair of weapons a chest currently offers. SetItems fills both slots.
 * Selecting a side raises that side's event with its weapon and then clears both slots, so a
 * second selection on either side is ignored until SetItems runs again. The slots are also cleared
 * whenever the asset is enabled.
 */
using System;
using UnityEngine;

namespace Swords
{
    [CreateAssetMenu(fileName = "ChestPlace", menuName = "Duelity/ChestPlace")]
    public class ChestPlace : ScriptableObject
    {
        private WeaponLibrary _leftItem;
        private WeaponLibrary _rightItem;

        public Action<WeaponLibrary> LeftItemSelected;
        public Action<WeaponLibrary> RightItemSelected;

        public bool ChestReady()
        {
            // Both slots must be set; a null entry passed to SetItems leaves the place not ready.
            return _leftItem != null && _rightItem != null;
        }

        private void OnEnable()
        {
            _leftItem = null;
            _rightItem = null;
        }

        public void SelectRightItem()
        {
            if(_rightItem == null)
            {
                return;
            }

            RightItemSelected?.Invoke(_rightItem);
            EmptyItems();
        }

        public void SelectLeftItem()
        {
            if (_leftItem == null)
            {
                return;
            }

            LeftItemSelected?.Invoke(_leftItem);
            EmptyItems();
        }

        public void SetItems(WeaponLibrary leftItem, WeaponLibrary rightItem)
        {
            _leftItem = leftItem;
            _rightItem = rightItem;
        }

        private void EmptyItems()
        {
            _leftItem = null;
            _rightItem = null;
        }
    }
}
