using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Enemies;
using PlayerScripts;
using Swords;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The start: loads the duel scene, runs its frames on typed lines and prints what the screen
    /// shows after each line.
    /// </summary>
    public static class Program
    {
        private const string Help = "Type play, again (on the end screen), wait SECONDS, quit, or keys pressed together: a d w s leftarrow rightarrow uparrow.";

        public static void Main()
        {
            var game = new Game();
            game.Press();
            Console.WriteLine(Help);
            Console.WriteLine(Screen(game));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var keys = words.Select(word => Enum.TryParse(word, true, out KeyCode key) && Enum.IsDefined(key) ? key : KeyCode.None).ToArray();
                if (words.Length == 0)
                {
                    continue;
                }

                if (words[0] == "quit")
                {
                    return;
                }

                if (words[0] == "play")
                {
                    game.Spawner.StartGame();
                    game.Press();
                }
                else if (words[0] == "again" && game.EndScreen.activeSelf)
                {
                    game.Menu.PlayAgain();
                    game.Press();
                }
                else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                {
                    game.Wait(seconds);
                }
                else if (!keys.Contains(KeyCode.None))
                {
                    game.Press(keys);
                }
                else
                {
                    Console.WriteLine(Help);
                    continue;
                }

                Console.WriteLine(Screen(game));
            }
        }

        private static string Screen(Game game)
        {
            var screen = new StringBuilder();
            screen.AppendLine($"time {Time.time:F2}s{(game.Spawner.GameStarted ? "" : "   (type play to start)")}");
            screen.AppendLine($"life {game.CurrentHealthText.text}/{game.MaxHealthText.text} ({game.LifeFill.fillAmount:F2})   stamina {game.StaminaFill.fillAmount:F2}"
                + $"   booster {game.BoosterFill.fillAmount:F2}   durability L {game.LeftDurabilityFill.fillAmount:F2} R {game.RightDurabilityFill.fillAmount:F2}");
            screen.AppendLine($"you    L {Hand(game.Player.Get<Weapon>("_leftWeapon"))}   R {Hand(game.Player.Get<Weapon>("_rightWeapon"))}"
                + $"   attacks {(game.LeftHand.Get<bool>("_canAttack") ? "on" : "off")}");

            var enemy = Object.FindObjectOfType<Enemy>();
            if (enemy)
            {
                screen.AppendLine($"enemy  life {enemy.Get<Life>("_life").CurrentHealth}   L {Hand(enemy.Get<Weapon>("_leftWeapon"))}   R {Hand(enemy.Get<Weapon>("_rightWeapon"))}");
            }

            var chest = Object.FindObjectOfType<Chest>();
            if (chest)
            {
                screen.AppendLine(game.ChestPlace.ChestReady()
                    ? $"chest  L {Offer(game.ChestPlace.Get<WeaponLibrary>("_leftItem"), chest.Get<CanvasWeaponInfo>("_leftWeaponInfo"))}"
                        + $"   R {Offer(game.ChestPlace.Get<WeaponLibrary>("_rightItem"), chest.Get<CanvasWeaponInfo>("_rightWeaponInfo"))}   (w or uparrow takes that side)"
                    : "chest  walking in");
            }

            if (game.EndScreen.activeSelf)
            {
                screen.AppendLine($"THE END   kills {game.KillsText.text}   (type again to play again)");
            }

            return screen.ToString();
        }

        private static string Hand(Weapon weapon)
        {
            if (!weapon)
            {
                return "-";
            }

            var angle = (int)Math.Round(weapon.transform.localRotation.eulerAngles.z);
            var state = weapon is Sword sword ? " " + sword.SwordState : "";
            return $"{Name(weapon)} {(angle > 180 ? angle - 360 : angle)}deg{state}{(weapon.IsParried ? " parried" : "")}";
        }

        private static string Offer(WeaponLibrary item, CanvasWeaponInfo info)
        {
            var shown = Game.Indicators.Where(indicator => info.Get<GameObject>(indicator).activeSelf).Select(indicator => indicator.TrimStart('_'));
            return $"{Name(item.WeaponPrefab)}{(item.Consumable ? " (consumable)" : "")} [{string.Join(", ", shown)}]";
        }

        private static string Name(Weapon weapon)
        {
            return weapon.gameObject.name.Replace("(Clone)", "");
        }
    }
}
