/*
 * Shows how a candidate weapon compares with the current one by switching on one damage indicator
 * and one speed indicator. The panel hides itself when Unity calls Start, and each Configure call
 * shows it again and resets every indicator.
 */
using UnityEngine;
namespace Swords
{
    public class CanvasWeaponInfo : MonoBehaviour
    {
        [SerializeField] private GameObject _moreSpeed;
        [SerializeField] private GameObject _moreDamage;
        [SerializeField] private GameObject _lessSpeed;
        [SerializeField] private GameObject _lessDamage;
        [SerializeField] private GameObject _equalSpeed;
        [SerializeField] private GameObject _equalDamage;
        private void Start()
        {
            gameObject.SetActive(false);
        }
        /// <summary>
        /// Both weapons must be non-null, and the indicators describe the new weapon relative to
        /// the current one.
        /// </summary>
        public void Configure(Weapon current, Weapon newWeapon)
        {
            gameObject.SetActive(true);                
            // Exactly one damage object ends up active: more if the new weapon deals more damage,
            // less if it deals less, equal on a tie.
            if (current.Damage() > newWeapon.Damage())
            {
                _moreDamage.SetActive(false);
                _lessDamage.SetActive(true);
                _equalDamage.SetActive(false);
            }
            else if (current.Damage() < newWeapon.Damage())
            {
                _moreDamage.SetActive(true);
                _lessDamage.SetActive(false);
                _equalDamage.SetActive(false);
            }
            else
            {
                _lessDamage.SetActive(false);
                _moreDamage.SetActive(false);
                _equalDamage.SetActive(true);
            }

            // Speed is compared the other way round from damage: a lower GetSpeed value on the new
            // weapon lights the more-speed object, e.g. current 1.2 and new 0.8 shows more speed.
            if (current.GetSpeed() < newWeapon.GetSpeed())
            {
                _moreSpeed.SetActive(false);
                _lessSpeed.SetActive(true);
                _equalSpeed.SetActive(false);
            }
            else if (current.GetSpeed() > newWeapon.GetSpeed())
            {
                _moreSpeed.SetActive(true);
                _lessSpeed.SetActive(false);
                _equalSpeed.SetActive(false);
            }
            else
            {
                _equalSpeed.SetActive(true);
                _moreSpeed.SetActive(false);
                _lessSpeed.SetActive(false);
            }
        }
    }
}
