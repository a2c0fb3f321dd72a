// A small working replacement for the Feel library's MoreMountains.Tools (MMTween.MoveTransform and
// MMCoroutine.WaitFor): not Feel's code, written from what src/ calls and ../shared/engine.md asks.
using System.Collections;
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMTween
    {
        public enum MMTweenCurve
        {
            LinearTween
        }

        /// <summary>
        /// Moves the target from origin to destination after the delay, linearly over
        /// durationTween, ending exactly at the destination; yielding on the result waits for the
        /// end.
        /// </summary>
        public static Coroutine MoveTransform(MonoBehaviour mono, Transform targetTransform, Transform origin, Transform destination, WaitForSeconds delay = null, float delayDuration = 0f, float durationTween = 1f, MMTweenCurve curve = MMTweenCurve.LinearTween, bool updatePosition = true, bool updateRotation = true, bool ignoreTimescale = false)
        {
            return mono.StartCoroutine(MoveTransform(targetTransform, origin, destination, delay, delayDuration, durationTween, updatePosition, updateRotation));
        }

        private static IEnumerator MoveTransform(Transform target, Transform origin, Transform destination, WaitForSeconds delay, float delayDuration, float duration, bool updatePosition, bool updateRotation)
        {
            if (delay != null || delayDuration > 0f)
            {
                yield return delay ?? new WaitForSeconds(delayDuration);
            }

            var start = Time.time;
            while (true)
            {
                var progress = duration <= 0f ? 1f : (Time.time - start + 1e-4f) / duration;
                if (updatePosition)
                {
                    target.position = Vector3.Lerp(origin.position, destination.position, progress);
                }

                if (updateRotation)
                {
                    target.rotation = Quaternion.Slerp(origin.rotation, destination.rotation, progress);
                }

                if (progress >= 1f)
                {
                    yield break;
                }

                yield return null;
            }
        }
    }

    public static class MMCoroutine
    {
        public static IEnumerator WaitFor(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }
    }
}
