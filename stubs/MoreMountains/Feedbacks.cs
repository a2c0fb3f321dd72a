// A small working replacement for the Feel library's MoreMountains.Feedbacks (MMFeedbacks and the two
// parts the game uses): not Feel's code, written from what src/ calls and ../shared/engine.md asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.Feedbacks
{
    [Serializable]
    public class MMFeedbacksEvents
    {
        public UnityEvent OnComplete = new UnityEvent();
    }

    /// <summary>
    /// Plays every part at once; IsPlaying stays true for the longest part's duration, then
    /// Events.OnComplete is invoked. Playing again while playing starts over.
    /// </summary>
    public class MMFeedbacks : MonoBehaviour
    {
        public List<MMFeedback> Feedbacks = new List<MMFeedback>();
        public MMFeedbacksEvents Events = new MMFeedbacksEvents();

        private Coroutine _playing;

        public bool IsPlaying => _playing != null && !_playing.Done;

        public void PlayFeedbacks()
        {
            StopCoroutine(_playing);
            _playing = StartCoroutine(Play());
        }

        private IEnumerator Play()
        {
            var start = Time.time;
            var longest = Feedbacks.Select(feedback => feedback.Duration).DefaultIfEmpty(0f).Max();
            foreach (var feedback in Feedbacks)
            {
                feedback.Begin();
            }

            while (true)
            {
                var elapsed = Time.time - start + 1e-4f;
                foreach (var feedback in Feedbacks)
                {
                    feedback.Apply(feedback.Duration <= 0f ? 1f : Math.Min(elapsed / feedback.Duration, 1f));
                }

                if (elapsed >= longest)
                {
                    break;
                }

                yield return null;
            }

            Events.OnComplete.Invoke();
        }
    }

    /// <summary>
    /// A part of a feedback that lasts Duration seconds. This plain part does nothing else; it
    /// stands for the animations, sounds and particles that are not played here.
    /// </summary>
    public class MMFeedback : MonoBehaviour
    {
        public float Duration;

        protected internal virtual void Begin()
        {
        }

        /// <summary>
        /// Called each frame while playing, with progress from 0 to 1; the last call has 1.
        /// </summary>
        protected internal virtual void Apply(float progress)
        {
        }
    }

    /// <summary>
    /// Turns its target about Z from RemapCurveZero to RemapCurveOne degrees.
    /// </summary>
    public class MMFeedbackRotation : MMFeedback
    {
        public Transform AnimateRotationTarget;
        public float RemapCurveZero;
        public float RemapCurveOne = 1f;

        protected internal override void Apply(float progress)
        {
            AnimateRotationTarget.localRotation = Quaternion.Euler(0f, 0f, RemapCurveZero + (RemapCurveOne - RemapCurveZero) * progress);
        }
    }

    /// <summary>
    /// Moves its target from where it stands to Destination's position.
    /// </summary>
    public class MMFeedbackPosition : MMFeedback
    {
        public GameObject AnimatePositionTarget;
        public Transform Destination;

        private Vector3 _origin;

        protected internal override void Begin()
        {
            _origin = AnimatePositionTarget.transform.position;
        }

        protected internal override void Apply(float progress)
        {
            AnimatePositionTarget.transform.position = Vector3.Lerp(_origin, Destination.position, progress);
        }
    }
}
