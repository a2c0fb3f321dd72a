using System;
using Enemies;
using MoreMountains.Feedbacks;
using PlayerScripts;
using ScriptableObjects;
using Swords;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The engine's part for the duel: makes the assets and prefabs once, registers the duel scene
    /// as build index 0 and loads it, setting serialized fields as a scene load would. Models and
    /// art are blank placeholder GameObjects; no game rule lives here.
    /// </summary>
    public class Game
    {
        public const float FrameTime = 1f / 60f;

        public static readonly string[] Indicators = { "_moreDamage", "_lessDamage", "_equalDamage", "_moreSpeed", "_lessSpeed", "_equalSpeed" };

        public readonly EnemyPlace EnemyPlace = ScriptableObject.CreateInstance<EnemyPlace>();
        public readonly ChestPlace ChestPlace = ScriptableObject.CreateInstance<ChestPlace>();
        public readonly CurrentWeapons CurrentWeapons = ScriptableObject.CreateInstance<CurrentWeapons>();
        public readonly StaminaConfiguration StaminaConfiguration = ScriptableObject.CreateInstance<StaminaConfiguration>();

        /// <summary>
        /// Weapon subtracts these amounts, so wear is held as positive numbers.
        /// </summary>
        public readonly DurabilityConfiguration DurabilityConfiguration = ScriptableObject.CreateInstance<DurabilityConfiguration>()
            .With(("_normalBlock", 2), ("_parryBlock", 0), ("_attackBlocked", 2), ("_successfulAttack", 1), ("_extraShieldDamage", 1));

        public readonly WeaponLibrary IronSword;
        public readonly WeaponLibrary SteelSword;
        public readonly WeaponLibrary FlameSword;
        public readonly WeaponLibrary WoodenShield;
        public readonly WeaponLibrary Potion;
        public readonly WeaponLibrary Arm;

        public readonly WeaponsLibrary ChestWeapons = ScriptableObject.CreateInstance<WeaponsLibrary>();
        public readonly WeaponsLibrary EnemyWeapons = ScriptableObject.CreateInstance<WeaponsLibrary>();
        public readonly EnemiesLibrary Enemies = ScriptableObject.CreateInstance<EnemiesLibrary>();
        public readonly Enemy EnemyPrefab;
        public readonly Chest ChestPrefab;

        public Camera Camera;
        public Canvas Canvas;
        public Player Player;
        public Life PlayerLife;
        public Stamina Stamina;
        public PlayerSword LeftHand;
        public PlayerSword RightHand;
        public EnemySpawner Spawner;
        public MainMenu Menu;
        public GameObject EndScreen;
        public TextMeshProUGUI KillsText;
        public TextMeshProUGUI CurrentHealthText;
        public TextMeshProUGUI MaxHealthText;
        public Image LifeFill;
        public Image StaminaFill;
        public Image BoosterFill;
        public Image LeftDurabilityFill;
        public Image RightDurabilityFill;

        public Game()
        {
            IronSword = Library(MakeSword("Iron Sword", 10, 25f, 0.2f), WeaponRarity.Normal);
            SteelSword = Library(MakeSword("Steel Sword", 15, 30f, 0.25f, true), WeaponRarity.Rare);
            FlameSword = Library(MakeSword("Flame Sword", 20, 40f, 0.3f), WeaponRarity.Legendary);
            WoodenShield = Library(MakeWeapon<Shield>("Wooden Shield", 0, 30f, 0.2f), WeaponRarity.Normal, 180f);
            Potion = Library(MakeWeapon<Shield>("Potion", 0, 1f, 0.2f), WeaponRarity.Rare);
            Potion.Consumable = true;
            Arm = Library(MakeSword("Arm", 5, 25f, 0.2f), WeaponRarity.Normal);
            ChestWeapons.AvailableWeapons = new[] { IronSword, SteelSword, FlameSword, WoodenShield, Potion };
            EnemyWeapons.AvailableWeapons = new[] { IronSword, SteelSword, FlameSword };
            EnemyPrefab = MakeEnemy();
            ChestPrefab = MakeChest();
            Enemies.Enemies = new[] { EnemyPrefab };

            Engine.RegisterScene(0, BuildScene);
            SceneManager.LoadScene(0);
        }

        public void Press(params KeyCode[] keys)
        {
            Engine.Frame(FrameTime, keys);
        }

        public void Wait(float seconds)
        {
            for (var frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
            {
                Engine.Frame(FrameTime);
            }
        }

        private static WeaponLibrary Library(Weapon prefab, WeaponRarity rarity, float degreesOnLeft = 0f)
        {
            return new WeaponLibrary { WeaponPrefab = prefab, Rarity = rarity, DegreesOnLeft = degreesOnLeft };
        }

        private static Transform Child(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go.transform;
        }

        private static T Add<T>(string name, Transform parent) where T : Component, new()
        {
            return Child(name, parent).gameObject.AddComponent<T>();
        }

        private static MMFeedbacks Feedback<T>(string name, Transform parent, float duration) where T : MMFeedback, new()
        {
            var feedbacks = Add<MMFeedbacks>(name, parent);
            var part = feedbacks.gameObject.AddComponent<T>();
            part.Duration = duration;
            feedbacks.Feedbacks.Add(part);
            return feedbacks;
        }

        private T MakeWeapon<T>(string name, int damage, float durability, float attackDelay) where T : Weapon, new()
        {
            var weapon = Add<T>(name, null);
            return weapon.With(("_damage", damage), ("_durability", durability), ("_attackDelay", attackDelay),
                ("_weaponModel", Child("Model", weapon.transform)), ("_weaponBreakFeedback", Feedback<MMFeedback>("Break", weapon.transform, 0.3f)),
                ("_durabilityConfiguration", DurabilityConfiguration), ("_staminaConfiguration", StaminaConfiguration),
                ("_hasDurability", true), ("_hasStamina", true));
        }

        private Sword MakeSword(string name, int damage, float durability, float attackDelay, bool extraDamageToShields = false)
        {
            var sword = MakeWeapon<Sword>(name, damage, durability, attackDelay);
            var rotate = Feedback<MMFeedbackRotation>("Rotate", sword.transform, 0.15f);
            var rotation = (MMFeedbackRotation)rotate.Feedbacks[0];
            rotation.AnimateRotationTarget = sword.transform;
            return sword.With(("_rotate", rotation), ("_rotateFeedack", rotate), ("_attackFeedback", Feedback<MMFeedback>("Attack", sword.transform, 0.5f)),
                ("_extraDamageToShields", extraDamageToShields));
        }

        private Enemy MakeEnemy()
        {
            var enemy = Add<Enemy>("Enemy", null);
            return enemy.With(("_enemyPlace", EnemyPlace), ("_life", enemy.gameObject.AddComponent<Life>().With(("MaxLife", 30))),
                ("_leftSword", Add<EnemySword>("Left Hand", enemy.transform)), ("_rightSword", Add<EnemySword>("Right Hand", enemy.transform)),
                ("_heads", new[] { Child("Horned Head", null), Child("Hooded Head", null) }), ("_headPosition", Child("Head Position", enemy.transform, 0f, 1.8f)),
                ("_weaponsLibrary", EnemyWeapons), ("_defenseTime", 0.5f), ("_parryTime", 0f), ("_canParry", false));
        }

        private Chest MakeChest()
        {
            var chest = Add<Chest>("Chest", null);
            var left = Feedback<MMFeedbackPosition>("Left Item", chest.transform, 0.5f);
            var right = Feedback<MMFeedbackPosition>("Right Item", chest.transform, 0.5f);
            ((MMFeedbackPosition)left.Feedbacks[0]).Destination = Child("Left Slot", chest.transform, -1f, 1f);
            ((MMFeedbackPosition)right.Feedbacks[0]).Destination = Child("Right Slot", chest.transform, 1f, 1f);
            return chest.With(("_weaponsLibrary", ChestWeapons), ("_chestPlace", ChestPlace), ("_currentWeapons", CurrentWeapons),
                ("_openAnimation", Feedback<MMFeedback>("Open", chest.transform, 0.5f)),
                ("_leftAnimation", left), ("_leftAnimationPosition", left.Feedbacks[0]), ("_rightAnimation", right), ("_rightAnimationPosition", right.Feedbacks[0]),
                ("_leftWeaponInfo", WeaponInfo("Left Info", chest.transform)), ("_rightWeaponInfo", WeaponInfo("Right Info", chest.transform)));
        }

        private static CanvasWeaponInfo WeaponInfo(string name, Transform parent)
        {
            var info = Add<CanvasWeaponInfo>(name, parent);
            foreach (var indicator in Indicators)
            {
                info.With((indicator, Child(indicator.TrimStart('_'), info.transform).gameObject));
            }

            return info;
        }

        private PlayerSword Hand(string name, Transform player, float x, KeyCode left, KeyCode right, KeyCode attack)
        {
            var hand = Add<PlayerSword>(name, player);
            hand.transform.localPosition = new Vector3(x, 1f, 0f);
            return hand.With(("_chestPlace", ChestPlace), ("_canAttack", false), ("_goLeftKey", left), ("_goRightKey", right), ("_attackKey", attack));
        }

        private void BuildScene()
        {
            Camera = Add<Camera>("Main Camera", null);
            Camera.gameObject.tag = "MainCamera";
            Canvas = Add<Canvas>("Canvas", null);
            var canvas = Canvas.transform;
            canvas.gameObject.AddComponent<GetMainCamera>().With(("_canvas", Canvas));

            PlayerLife = Add<Life>("Player", null).With(("MaxLife", 100));
            var player = PlayerLife.transform;
            Stamina = player.gameObject.AddComponent<Stamina>();
            LeftHand = Hand("Left Hand", player, -0.5f, KeyCode.A, KeyCode.D, KeyCode.W);
            RightHand = Hand("Right Hand", player, 0.5f, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow);
            Player = player.gameObject.AddComponent<Player>().With(("_enemyPlace", EnemyPlace), ("_life", PlayerLife), ("_stamina", Stamina),
                ("_leftWeapon", Object.Instantiate(IronSword.WeaponPrefab, LeftHand.transform)), ("_rightWeapon", Object.Instantiate(IronSword.WeaponPrefab, RightHand.transform)),
                ("_leftSword", LeftHand), ("_rightSword", RightHand), ("_weaponsLibrary", ChestWeapons), ("_arm", Arm), ("_chestPlace", ChestPlace),
                ("_weapons", CurrentWeapons), ("_canParry", true), ("_parryTime", 0.2f), ("_defenseTime", 0.5f));

            canvas.gameObject.AddComponent<PlayerLife>().With(("_playerLife", PlayerLife), ("_fillImage", LifeFill = Add<Image>("Life Fill", canvas)),
                ("_currentHealth", CurrentHealthText = Add<TextMeshProUGUI>("Current Health", canvas)), ("_maxHealth", MaxHealthText = Add<TextMeshProUGUI>("Max Health", canvas)));
            canvas.gameObject.AddComponent<PlayerStamina>().With(("_stamina", Stamina), ("_fillImage", StaminaFill = Add<Image>("Stamina Fill", canvas)),
                ("_boosterMinaFillImage", BoosterFill = Add<Image>("Booster Fill", canvas)));
            canvas.gameObject.AddComponent<DurabilityUI>().With(("player", Player), ("_fillLeftImage", LeftDurabilityFill = Add<Image>("Left Durability Fill", canvas)),
                ("_fillRightImage", RightDurabilityFill = Add<Image>("Right Durability Fill", canvas)));

            var spawnPoint = Child("Spawn Point", null, 0f, 0f, 10f);
            Spawner = Add<EnemySpawner>("Enemy Spawner", null).With(("_enemiesLibrary", Enemies), ("_chestPlace", ChestPlace), ("_spawnPosition", spawnPoint),
                ("_enemyDestination", Child("Enemy Destination", null, 0f, 0f, 2f)), ("_chestDestination", Child("Chest Destination", null, 0f, 0f, 2f)),
                ("_player", Player), ("_chest", ChestPrefab), ("_chestRounds", 2));

            EndScreen = Child("End Screen", canvas).gameObject;
            EndScreen.SetActive(false);
            Menu = canvas.gameObject.AddComponent<MainMenu>().With(("_enemySpawner", Spawner), ("_enemiesKilledText", KillsText = Add<TextMeshProUGUI>("Kills", EndScreen.transform)),
                ("_endScreen", EndScreen), ("_pauseMenu", Child("Pause Menu", canvas).gameObject), ("_playerLife", PlayerLife));
        }
    }
}
