/*
 * Drives the host's duel game end to end and checks the outcomes. Each test advances its own Game
 * with Press, which Acts treats as one frame, and Wait, which runs a span of seconds. It then
 * checks private state, read by field name through Get, together with the UI fills and texts.
 * StartFight and KillEnemy set up the common opening. OfferOnly and the assignments to the weapon
 * libraries change what a later spawn or chest draws from, so every test makes them before the
 * round or kill that uses them. The timings in the asserts follow the game's own durations, such
 * as the four-second walk-in and the chest that is ready between two and four and a half seconds
 * after KillEnemy returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enemies;
using Host;
using MoreMountains.Feedbacks;
using PlayerScripts;
using ScriptableObjects;
using Swords;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// One test a job of ../shared/jobs.md and the branches they rest on, each driving the host's
    /// own duel scene through frames and keys.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit makes a new JobTests for each test, so every test starts from its own Game.
        /// </summary>
        private readonly Game _game = new Game();

        private static Weapon Left(GenericPlayer player) => player.Get<Weapon>("_leftWeapon");

        private static Weapon Right(GenericPlayer player) => player.Get<Weapon>("_rightWeapon");

        private static int Life(Enemy enemy) => enemy.Get<Life>("_life").CurrentHealth;

        /// <summary>
        /// Reads the local z angle as a rounded, signed value: eulerAngles gives 0..360, so 315
        /// becomes -45, while 135 and 180 stay as they are.
        /// </summary>
        private static float Angle(Weapon weapon)
        {
            var angle = (float)Math.Round(weapon.transform.localRotation.eulerAngles.z);
            return angle > 180f ? angle - 360f : angle;
        }

        /// <summary>
        /// Plays and waits out the walk-in; the enemy holds normal weapons (the iron swords, unless a
        /// test changed its library) and its cooldowns never run out, so that only the test acts.
        /// </summary>
        private Enemy StartFight()
        {
            _game.EnemyWeapons.LegendaryChance = _game.EnemyWeapons.RareChance = -1f;
            foreach (var hand in new[] { "_leftSword", "_rightSword" })
            {
                // The cooldowns are set on the prefab's two EnemySword components before
                // StartGame, so the enemy spawned from that prefab carries them.
                _game.EnemyPrefab.Get<EnemySword>(hand).With(("_minCooldown", 1e6f), ("_maxCooldown", 1e6f));
            }

            _game.Spawner.StartGame();
            // Four seconds covers the walk-in: the first test finds the enemy still walking at 1.5
            // s and standing in place with its swords enabled by 4 s.
            _game.Wait(4f);
            return Object.FindObjectOfType<Enemy>();
        }

        private void Swing(KeyCode key)
        {
            _game.Press(key);
            // A full second of frames after the key lets the swing land and settle before the next
            // key or assert.
            _game.Wait(1f);
        }

        private void KillEnemy()
        {
            // Swings go left, right, then left. One clean hit takes the enemy from 30 to 20 life
            // in the unblocked-swing test, so three hits at that rate empty it.
            StartFight();
            Swing(KeyCode.W);
            Swing(KeyCode.UpArrow);
            Swing(KeyCode.W);
        }

        private void OfferOnly(WeaponLibrary weapon)
        {
            // Chances of 1 and -1 force or rule out a rarity, the switch StartFight uses with -1
            // for the enemy, so the roll lands on this weapon's own rarity and this weapon is the
            // only one on offer.
            _game.ChestWeapons.AvailableWeapons = new[] { weapon };
            _game.ChestWeapons.LegendaryChance = weapon.Rarity == WeaponRarity.Legendary ? 1f : -1f;
            _game.ChestWeapons.RareChance = weapon.Rarity == WeaponRarity.Rare ? 1f : -1f;
        }

        /// <summary>
        /// Two turn steps of 45 degrees bring the right sword to 90, square to an incoming blade;
        /// the step size follows from the key test, where one A takes 180 to 135. Each step gets
        /// the same 0.2 s pause the key test uses.
        /// </summary>
        private void HoldRightHandPerpendicular()
        {
            _game.Press(KeyCode.RightArrow);
            _game.Wait(0.2f);
            _game.Press(KeyCode.RightArrow);
            _game.Wait(0.2f);
        }

        [Fact]
        public void PlaySpawnsAnArmedEnemyThatWalksInBeforeTheFightUnlocks()
        {
            _game.Spawner.StartGame();
            _game.Press();
            var enemy = Object.FindObjectOfType<Enemy>();

            Assert.IsType<Sword>(Left(enemy));
            Assert.IsType<Sword>(Right(enemy));
            Assert.Equal(1, enemy.Get<Transform>("_headPosition").childCount);
            Assert.False(_game.LeftHand.Get<bool>("_canAttack"));
            _game.Wait(1.5f);
            // At 1.5 s the enemy is near z 6 with its swords still off; at 4 s it stands at z 2
            // and both sides can fight.
            Assert.InRange(enemy.transform.position.z, 5.5f, 6.5f);
            Assert.False(enemy.Get<EnemySword>("_leftSword").enabled);
            _game.Wait(2.5f);
            Assert.Equal(2f, enemy.transform.position.z);
            Assert.True(enemy.Get<EnemySword>("_leftSword").enabled && enemy.Get<EnemySword>("_rightSword").enabled);
            Assert.True(_game.LeftHand.Get<bool>("_canAttack") && _game.RightHand.Get<bool>("_canAttack"));
        }

        [Fact]
        public void ASecondStartGameDoesNothing()
        {
            _game.Spawner.StartGame();
            _game.Spawner.StartGame();
            // The frame gives the second call a chance to act, yet the round stays as a single
            // call leaves it: one enemy and no chest.
            _game.Press();

            Assert.True(Object.FindObjectOfType<Enemy>());
            Assert.Null(Object.FindObjectOfType<Chest>());
        }

        [Fact]
        public void KeysTurnTheSwordInStepsAndTheAttackKeySwingsAlongTheBladeAsTheSwingStarts()
        {
            var sword = (Sword)Left(_game.Player);
            // Before the fight the attack key leaves the sword idle.
            _game.Press(KeyCode.W);
            Assert.Equal(SwordState.Idle, sword.SwordState);
            StartFight();
            var swings = new List<(Side Side, Vector3 Up, float Time)>();
            // Records each swing the player sends at the enemy, with its side, its blade direction
            // and the time it arrives.
            _game.EnemyPlace.PlayerTryAttack += (side, up, damage, extra) => swings.Add((side, up, Time.time));

            // Five turn keys end at 180, not at the 225 that five steps of 45 would give, so
            // turning stops there.
            for (var step = 0; step < 5; step++)
            {
                _game.Press(KeyCode.D);
                _game.Wait(0.2f);
            }

            Assert.Equal(180f, Angle(sword));
            // A starts a turn back to 135, and W pressed during that turn leaves the sword in
            // Rotate, so no swing starts mid-turn.
            _game.Press(KeyCode.A);
            _game.Press(KeyCode.W);
            Assert.Equal(SwordState.Rotate, sword.SwordState);
            _game.Wait(0.2f);
            var start = Time.time;
            // Once the turn is done, W starts the attack, and the A right after it does not turn
            // the blade: the sword still ends at 135.
            _game.Press(KeyCode.W);
            _game.Press(KeyCode.A);
            Assert.Equal(SwordState.Attack, sword.SwordState);
            _game.Wait(0.3f);

            var swing = Assert.Single(swings);
            Assert.Equal(Side.Left, swing.Side);
            // The reported direction is the blade's up at 135 degrees: rotating (0, 1) by 135
            // about z gives (-sin 135, cos 135), about (-0.707, -0.707).
            Assert.Equal(-0.707f, swing.Up.x, 2);
            Assert.Equal(-0.707f, swing.Up.y, 2);
            // The swing reaches the enemy 0.2 to 0.25 s after the attack key.
            Assert.InRange(swing.Time - start, 0.2f, 0.25f);
            Assert.Equal(135f, Angle(sword));
        }

        [Fact]
        public void AnUnblockedSwingCostsTheEnemyLifeAndWearsTheSword()
        {
            var enemy = StartFight();

            Swing(KeyCode.W);

            // A clean hit takes the enemy to 20, and the left sword keeps 24 of its 25 durability.
            Assert.Equal(20, Life(enemy));
            Assert.Equal(24f / 25f, _game.Player.GetLeftDurabilityPercentage(), 4);
        }

        [Fact]
        public void APerpendicularEnemyBladeBlocksTheSwing()
        {
            var enemy = StartFight();
            ((Sword)Right(enemy)).Move(90);
            // The enemy's right sword, which faces the player's left, turns square to it, and 0.2
            // s lets that turn end before the swing.
            _game.Wait(0.2f);

            Swing(KeyCode.W);

            // When blocked, the enemy's life stays at 30, the player's sword wears by 2 instead of
            // 1, and stamina falls below half.
            Assert.Equal(30, Life(enemy));
            Assert.Equal(23f / 25f, _game.Player.GetLeftDurabilityPercentage(), 4);
            Assert.InRange(_game.Stamina.GetStaminaPercentage(), 0.4f, 0.5f);
        }

        [Fact]
        public void AnEnemyShieldBlocksFromAnyAngleAndWears()
        {
            // Only the wooden shield is in the enemy's library, so the enemy's right weapon is
            // that shield, and the blocked hit costs it 2 of its 30 durability.
            _game.EnemyWeapons.AvailableWeapons = new[] { _game.WoodenShield };
            var enemy = StartFight();

            Swing(KeyCode.W);

            Assert.Equal(30, Life(enemy));
            Assert.Equal(28f / 30f, Right(enemy).GetDurabilityPercentage(), 4);
        }

        [Fact]
        public void TheEnemyActsAfterItsCooldownButNotWhileParried()
        {
            _game.Spawner.StartGame();
            // Here the enemy keeps its real cooldowns, and both swords are parried 3.4 s in,
            // before the walk-in ends.
            _game.Wait(3.4f);
            var enemy = Object.FindObjectOfType<Enemy>();
            var swords = new[] { (Sword)Left(enemy), (Sword)Right(enemy) };
            foreach (var sword in swords)
            {
                sword.Parry();
            }

            // Runs the given seconds as frames at sixty a second (0.45 s is 27 frames, 4 s is 240)
            // and reports whether either sword left Idle on any of them.
            bool Acts(float seconds)
            {
                var acted = false;
                for (var frame = 0; frame < seconds * 60; frame++)
                {
                    _game.Press();
                    acted |= swords.Any(sword => sword.SwordState != SwordState.Idle);
                }

                return acted;
            }

            // Nothing happens in the first 0.45 s while parried, but an action comes within the
            // next 4 s.
            Assert.False(Acts(0.45f));
            Assert.True(Acts(4f));
        }

        [Fact]
        public void AnEnemySwingIsBlockedByTheOppositeHandHeldPerpendicularElseItCostsLife()
        {
            var enemy = StartFight();
            // The player's right sword, turned square, faces the enemy's left sword.
            HoldRightHandPerpendicular();

            ((Sword)Left(enemy)).Attack();
            _game.Wait(1f);
            // When blocked, no life is lost, the right sword wears by 2, and stamina ends between
            // 0.8 and 0.9.
            Assert.Equal(100, _game.PlayerLife.CurrentHealth);
            Assert.Equal(23f / 25f, _game.Player.GetRightDurabilityPercentage(), 4);
            Assert.InRange(_game.Stamina.GetStaminaPercentage(), 0.8f, 0.9f);

            ((Sword)Right(enemy)).Attack();
            // The enemy's right sword meets the player's left sword, which was never turned, so
            // the hit costs 10 of 100 life.
            _game.Wait(1f);
            Assert.Equal(90, _game.PlayerLife.CurrentHealth);
        }

        [Theory]
        [InlineData(0.25f, true)]
        [InlineData(0.45f, false)]
        public void TheParryKeyParriesBothEnemyWeaponsOnlyWithinTheParryTime(float pressedAfter, bool parried)
        {
            var enemy = StartFight();
            HoldRightHandPerpendicular();

            ((Sword)Left(enemy)).Attack();
            // S pressed 0.25 s after the enemy's swing starts parries both enemy weapons, while at
            // 0.45 s it is too late. Either way the parry is over 0.5 s later, and the held right
            // sword keeps life at 100.
            _game.Wait(pressedAfter);
            _game.Press(KeyCode.S);

            Assert.Equal(parried, Left(enemy).IsParried);
            Assert.Equal(parried, Right(enemy).IsParried);
            _game.Wait(0.5f);
            Assert.False(Left(enemy).IsParried || Right(enemy).IsParried);
            Assert.Equal(100, _game.PlayerLife.CurrentHealth);
        }

        [Fact]
        public void KillingTheEnemyCountsTheKillAndBringsAChest()
        {
            KillEnemy();

            Assert.Null(Object.FindObjectOfType<Enemy>());
            // The kill count comes back as text, and a chest takes the enemy's place.
            Assert.Equal("1", _game.Spawner.GetEnemiesKilled());
            Assert.True(Object.FindObjectOfType<Chest>());
        }

        [Fact]
        public void TheChestOffersWeaponsComparedWithTheCurrentOnesAndAPickArmsThatHand()
        {
            OfferOnly(_game.FlameSword);
            KillEnemy();
            var chest = Object.FindObjectOfType<Chest>();
            // The chest is not ready 2 s after KillEnemy returns but is by 4.5 s, and by then the
            // left weapon info is showing.
            _game.Wait(2f);
            Assert.False(_game.ChestPlace.ChestReady());
            _game.Wait(2.5f);
            Assert.True(_game.ChestPlace.ChestReady());
            var info = chest.Get<CanvasWeaponInfo>("_leftWeaponInfo");
            Assert.True(info.gameObject.activeSelf);
            // Compared with the iron sword in the left hand, the Flame Sword lights exactly the
            // more-damage and less-speed indicators, in the order Game.Indicators lists them.
            Assert.Equal(new[] { "_moreDamage", "_lessSpeed" }, Game.Indicators.Where(indicator => info.Get<GameObject>(indicator).activeSelf));

            // W picks for the left hand: the Flame Sword replaces the left iron sword, the right
            // one stays, the chest is destroyed and a new enemy follows.
            Swing(KeyCode.W);

            Assert.Equal("Flame Sword(Clone)", Left(_game.Player).gameObject.name);
            Assert.Equal("Iron Sword(Clone)", Right(_game.Player).gameObject.name);
            Assert.False(chest);
            Assert.True(Object.FindObjectOfType<Enemy>());
        }

        [Fact]
        public void AConsumablePickBringsNoWeaponButTheNextRoundComes()
        {
            OfferOnly(_game.Potion);
            KillEnemy();
            _game.Wait(4.5f);
            var sword = Left(_game.Player);

            // Picking the potion leaves the same left sword, still alive, yet the chest still goes
            // and the next enemy still comes.
            Swing(KeyCode.W);

            Assert.Same(sword, Left(_game.Player));
            Assert.True(sword);
            Assert.Null(Object.FindObjectOfType<Chest>());
            Assert.True(Object.FindObjectOfType<Enemy>());
        }

        [Fact]
        public void AWornOutSwordBreaksAndTheHandGetsTheFallbackArm()
        {
            StartFight();
            Swing(KeyCode.W);
            // One hit leaves 24 of 25 durability, shown as 0.96 on the left fill.
            Assert.Equal(0.96f, _game.LeftDurabilityFill.fillAmount, 4);
            var sword = Left(_game.Player);

            // Twelve defended reductions wear out the remaining durability. The break feedback
            // starts, and 0.4 s later the sword is gone, the Arm fallback holds the left hand and
            // the fill is back at 1.
            for (var hit = 0; hit < 12; hit++)
            {
                sword.ReduceDurability(AttackResult.Defended);
            }

            Assert.True(sword.Get<MMFeedbacks>("_weaponBreakFeedback").IsPlaying);
            _game.Wait(0.4f);
            Assert.False(sword);
            Assert.Equal("Arm(Clone)", Left(_game.Player).gameObject.name);
            Assert.Equal(1f, _game.LeftDurabilityFill.fillAmount);
        }

        [Fact]
        public void ABrokenRightWeaponGivesTheFallbackToTheRightHandOnly()
        {
            _game.Press();
            var left = Left(_game.Player);

            Right(_game.Player).ReduceDurability(AttackResult.Defended);
            Right(_game.Player).SuccessfulDefense(false);
            for (var hit = 0; hit < 11; hit++)
            {
                Right(_game.Player).ReduceDurability(AttackResult.Defended);
            }

            // After 0.4 s the right hand holds the fallback Arm, while the left keeps the very
            // same weapon it had.
            _game.Wait(0.4f);
            Assert.Equal("Arm(Clone)", Right(_game.Player).gameObject.name);
            Assert.Same(left, Left(_game.Player));
        }

        [Fact]
        public void ActionsCostStaminaThatRefillsAndTheBoosterRestoresItFromEmpty()
        {
            StartFight();
            _game.Press(KeyCode.W);
            _game.Wait(1f);
            // One attack leaves three quarters of the stamina bar after a second.
            Assert.Equal(0.75f, _game.StaminaFill.fillAmount, 2);

            // With stamina emptied, the right attack key leaves that sword Idle.
            _game.Stamina.ReduceStamina(100f);
            _game.Press(KeyCode.UpArrow);
            Assert.Equal(SwordState.Idle, ((Sword)Right(_game.Player)).SwordState);
            // The booster fills while stamina is empty, reaching halfway after 2 s. By 2.2 s later
            // it has restored full stamina and emptied itself.
            _game.Wait(2f);
            Assert.True(_game.StaminaFill.fillAmount <= 0f);
            Assert.Equal(0.5f, _game.BoosterFill.fillAmount, 1);
            _game.Wait(2.2f);
            Assert.Equal(1f, _game.StaminaFill.fillAmount);
            Assert.Equal(0f, _game.BoosterFill.fillAmount);
        }

        [Fact]
        public void AtZeroLifeTheEndScreenShowsTheKillsAttacksStopAndPlayAgainStartsAfresh()
        {
            var enemy = StartFight();
            while (_game.PlayerLife.CurrentHealth > 0)
            {
                ((Sword)Left(enemy)).Attack();
                _game.Wait(1f);
                // After every enemy hit, the health text and the life fill (health over 100) must
                // match the current health.
                Assert.Equal(_game.PlayerLife.CurrentHealth.ToString(), _game.CurrentHealthText.text);
                Assert.Equal(_game.PlayerLife.CurrentHealth / 100f, _game.LifeFill.fillAmount, 4);
            }

            // At zero life the end screen shows 0 kills, the player's hands are locked and both
            // enemy swords are disabled.
            Assert.True(_game.EndScreen.activeSelf);
            Assert.Equal("0", _game.KillsText.text);
            Assert.False(_game.LeftHand.Get<bool>("_canAttack") || _game.RightHand.Get<bool>("_canAttack"));
            Assert.False(enemy.Get<EnemySword>("_leftSword").enabled || enemy.Get<EnemySword>("_rightSword").enabled);

            // After Play Again and one frame, the screen is hidden, health reads 100, the game
            // waits for a new start and no enemy is left.
            _game.Menu.PlayAgain();
            _game.Press();
            Assert.False(_game.EndScreen.activeSelf);
            Assert.Equal("100", _game.CurrentHealthText.text);
            Assert.False(_game.Spawner.GameStarted);
            Assert.Null(Object.FindObjectOfType<Enemy>());
        }

        [Fact]
        public void AfterPlayAgainTheFirstChestPickArmsTheNewPlayerAndTheNextEnemyComes()
        {
            StartFight();
            // 100 damage empties the player's life at once. After Play Again, the first chest pick
            // of the next round must still arm the player the game then holds.
            _game.PlayerLife.DoDamage(100);
            _game.Press();
            _game.Menu.PlayAgain();
            OfferOnly(_game.FlameSword);
            KillEnemy();
            _game.Wait(4.5f);

            Swing(KeyCode.W);

            Assert.Equal("Flame Sword(Clone)", Left(_game.Player).gameObject.name);
            Assert.True(Object.FindObjectOfType<Enemy>());
        }

        [Fact]
        public void TheCanvasTakesTheMainCamera()
        {
            // After one frame the canvas holds the host's main camera.
            _game.Press();

            Assert.Same(_game.Camera, _game.Canvas.worldCamera);
        }
    }
}
