/*
 * Makes a weighted random pick from a list of weapon entries: a uniform draw chooses a rarity,
 * then an entry of that rarity is picked uniformly.
 */
using System.Linq;
using UnityEngine;

namespace Swords
{
    public enum WeaponRarity
    {
        Normal, 
        Rare, 
        Legendary
    }

    [CreateAssetMenu(fileName = "WeaponsLibrary", menuName = "Duelity/WeaponsLibrary")]
    public class WeaponsLibrary : ScriptableObject
    {
        public WeaponLibrary[] AvailableWeapons = new WeaponLibrary[0];
        public float LegendaryChance = 0.1f;
        public float RareChance = 0.2f;
        public float NormalChance = 0.2f;

        public WeaponLibrary GetRandomWeapon()
        {
            // The chances act as cumulative thresholds. With the defaults, a draw up to 0.1 gives
            // Legendary, above 0.1 up to 0.2 gives Rare, and anything higher gives Normal.
            var result = Random.Range(0, 1f);

            if(result <= LegendaryChance)
            {
                return GetRandomWeaponOfRarity(WeaponRarity.Legendary);
            }
            else if (result <= RareChance)
            {
                return GetRandomWeaponOfRarity(WeaponRarity.Rare);
            }
            return GetRandomWeaponOfRarity(WeaponRarity.Normal);
        }

        private WeaponLibrary GetRandomWeaponOfRarity(WeaponRarity rarity)
        {
            var weaponsAvailable = AvailableWeapons.Where(x => x.Rarity == rarity).ToList();

            if(weaponsAvailable.Count == 0)
            {
                // When no entry has the requested rarity, the pick is null.
                return null;
            }
            return weaponsAvailable[Random.Range(0, weaponsAvailable.Count)];
        }
    }


    [System.Serializable]
    public class WeaponLibrary
    {
        public Weapon WeaponPrefab;
        public float DegreesOnLeft;
        public WeaponRarity Rarity;
        public bool Consumable;
    }
}
