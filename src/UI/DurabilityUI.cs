/*
 * Each frame fills two bars from the durability of the player's left and right weapons; an empty
 * hand shows an empty bar because Player returns 0.
 */
using PlayerScripts;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class DurabilityUI : MonoBehaviour
    {
        [SerializeField] private Player player;
        
        [SerializeField] private Image _fillLeftImage;
        [SerializeField] private Image _fillRightImage;

        private void Update()
        {
            _fillLeftImage.fillAmount = player.GetLeftDurabilityPercentage();
            _fillRightImage.fillAmount = player.GetRightDurabilityPercentage();
        }
    }
}
