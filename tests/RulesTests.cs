/*
 * These tests check the game's rule classes, mostly through a Game helper that gives prebuilt
 * weapons, stamina and life, and advances time with Wait. Test parallelization is disabled for the
 * whole assembly, so tests that drive the shared engine run one after another.
 */
using System.Collections.Generic;
using Host;
using MoreMountains.Feedbacks;
using ScriptableObjects;
using Swords;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The rules the jobs rest on, through the game's own classes on the stand-in.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void WeaponsLibraryRollsByCumulativeThresholdsAndGivesNullForAMissingRarity()
        {
            var normal = new WeaponLibrary { Rarity = WeaponRarity.Normal };
            var rare = new WeaponLibrary { Rarity = WeaponRarity.Rare };
            var legendary = new WeaponLibrary { Rarity = WeaponRarity.Legendary };
            var library = ScriptableObject.CreateInstance<WeaponsLibrary>();
            library.AvailableWeapons = new[] { normal, rare, legendary };

            // A legendary chance of 1 must win regardless of the rare chance, and a chance of −1
            // never wins, which lets each rarity be forced in turn.
            library.LegendaryChance = 1f;
            Assert.Same(legendary, library.GetRandomWeapon());
            library.LegendaryChance = -1f;
            library.RareChance = 1f;
            Assert.Same(rare, library.GetRandomWeapon());
            library.RareChance = -1f;
            Assert.Same(normal, library.GetRandomWeapon());

            // With only a normal weapon listed, a roll that picks legendary gives null rather than
            // falling back to another rarity.
            library.AvailableWeapons = new[] { normal };
            library.LegendaryChance = 1f;
            Assert.Null(library.GetRandomWeapon());
        }

        [Fact]
        public void DurabilityWearsTheSuccessfulAttackAmountOnlyForDamage()
        {
            // A fresh instance holds its default values; only Damage costs SuccessfulAttack, while
            // Defended and Parry both cost AttackBlocked.
            var configuration = ScriptableObject.CreateInstance<DurabilityConfiguration>();

            Assert.Equal(configuration.SuccessfulAttack, configuration.GetDurabilityReduce(AttackResult.Damage));
            Assert.Equal(configuration.AttackBlocked, configuration.GetDurabilityReduce(AttackResult.Defended));
            Assert.Equal(configuration.AttackBlocked, configuration.GetDurabilityReduce(AttackResult.Parry));
        }

        [Fact]
        public void StaminaCostsFollowTheAction()
        {
            var configuration = ScriptableObject.CreateInstance<StaminaConfiguration>();

            Assert.Equal(20f, configuration.GetStamina(StaminaAction.Defend));
            Assert.Equal(0f, configuration.GetStamina(StaminaAction.DefendParry));
            Assert.Equal(30f, configuration.GetStamina(StaminaAction.BlockedAttack));
            Assert.Equal(30f, configuration.GetStamina(StaminaAction.Attack));
        }

        [Fact]
        public void ChestPlaceGivesOneSidePerOffer()
        {
            var place = ScriptableObject.CreateInstance<ChestPlace>();
            var picks = new List<WeaponLibrary>();
            place.LeftItemSelected += picks.Add;
            place.RightItemSelected += picks.Add;
            var left = new WeaponLibrary();
            var right = new WeaponLibrary();

            // Selecting before any items are set must produce no pick; after SetItems, only the
            // first selection fires, and the place is no longer ready.
            place.SelectLeftItem();
            place.SetItems(left, right);
            Assert.True(place.ChestReady());
            place.SelectRightItem();
            place.SelectLeftItem();

            Assert.Equal(new[] { right }, picks);
            Assert.False(place.ChestReady());
        }

        [Fact]
        public void SwordTurnsInStepsWithinItsLimitsAndIsIdleAgainWhenItsFeedbackCompletes()
        {
            var game = new Game();
            var sword = (Sword)Object.Instantiate(game.IronSword.WeaponPrefab, null);
            game.Press();

            // Each MoveLeft starts a rotation that lasts under 0.2 s. On the fifth step the sword
            // stays Idle, so no turn starts once the limit is reached.
            for (var step = 0; step < 5; step++)
            {
                sword.MoveLeft();
                game.Wait(0.1f);
                Assert.Equal(step < 4 ? SwordState.Rotate : SwordState.Idle, sword.SwordState);
                game.Wait(0.1f);
                Assert.Equal(SwordState.Idle, sword.SwordState);
            }

            // Four accepted turns reach 180°, which makes each step 45°.
            Assert.Equal(180f, sword.transform.localRotation.eulerAngles.z, 2);
            Assert.False(sword.WouldLeaveRange(360));
            Assert.True(sword.WouldLeaveRange(405));
        }

        [Fact]
        public void WeaponWearsAndBreaksOnlyOnceItsBreakFeedbackCompletes()
        {
            var game = new Game();
            var weapon = Object.Instantiate(game.IronSword.WeaponPrefab, null);
            var destroying = 0;
            weapon.Destroying += () => destroying++;
            game.Press();

            // Percentages are out of 25, so one Damage hit leaves 24/25, and the defense call
            // below lowers it to 21/25.
            weapon.ReduceDurability(AttackResult.Damage);
            Assert.Equal(24f / 25f, weapon.GetDurabilityPercentage(), 4);
            weapon.SuccessfulDefense(true);
            Assert.Equal(21f / 25f, weapon.GetDurabilityPercentage(), 4);
            // While durability is switched off, a Defended hit leaves the value unchanged.
            weapon.SetDurability(false);
            weapon.ReduceDurability(AttackResult.Defended);
            Assert.Equal(21f / 25f, weapon.GetDurabilityPercentage(), 4);
            weapon.SetDurability(true);
            // Eleven hits drive durability to zero. The weapon still exists while the break
            // feedback plays at 0.2 s, is destroyed by 0.4 s, and raises Destroying exactly once.
            for (var hit = 0; hit < 11; hit++)
            {
                weapon.ReduceDurability(AttackResult.Defended);
            }

            game.Wait(0.2f);
            Assert.True(weapon.Get<MMFeedbacks>("_weaponBreakFeedback").IsPlaying);
            Assert.True(weapon);
            game.Wait(0.2f);
            Assert.False(weapon);
            Assert.Equal(1, destroying);

            // A fresh weapon with default configuration values shows that a non-parry defense
            // costs 2 of 25.
            var fresh = Object.Instantiate(game.IronSword.WeaponPrefab, null).With(("_durabilityConfiguration", ScriptableObject.CreateInstance<DurabilityConfiguration>()));
            fresh.SuccessfulDefense(false);
            Assert.Equal(23f / 25f, fresh.GetDurabilityPercentage(), 4);
        }

        [Fact]
        public void StaminaRefillsPerSecondUpToItsMaximum()
        {
            var game = new Game();
            game.Press();

            // One second after losing 10, the percentage reads 0.95, and two more seconds leave it
            // at exactly 1, so refilling stops at the maximum instead of overshooting.
            game.Stamina.ReduceStamina(10f);
            game.Wait(1f);
            Assert.Equal(0.95f, game.Stamina.GetStaminaPercentage(), 2);
            game.Wait(2f);
            Assert.Equal(1f, game.Stamina.GetStaminaPercentage());
        }

        [Fact]
        public void LifeIsDeadAtZero()
        {
            var game = new Game();
            game.Press();
            var deaths = 0;
            game.PlayerLife.Dead += () => deaths++;

            // 99 damage must not kill; the next single point brings life to zero and raises Dead
            // once.
            game.PlayerLife.DoDamage(99);
            Assert.Equal(0, deaths);
            game.PlayerLife.DoDamage(1);
            Assert.Equal(1, deaths);
            Assert.Equal(0f, game.PlayerLife.GetLifePercentage());
        }
    }
}
