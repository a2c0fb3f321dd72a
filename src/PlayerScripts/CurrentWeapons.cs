/*
 * Shared asset holding the player's current left and right weapons, written by Player.
 */
using Swords;
using UnityEngine;

namespace PlayerScripts
{
    [CreateAssetMenu(fileName = "CurrentWeapons", menuName = "Duelity/CurrentWeapons")]
    public class CurrentWeapons : ScriptableObject
    {
        public Weapon LeftWeapon;
        public Weapon RightWeapon;
    }
}
