/*
 * Hides its GameObject whenever OnAnimationEnd is called.
 */
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class DemoGhost : MonoBehaviour
    {
        public virtual void OnAnimationEnd()
        {
            this.gameObject.SetActive(false);
        }
    }
}
