/*
 * Each test here builds its own scene in a callback registered with Engine and loads it, then
 * advances time in fixed 1/60 s frames through Run. The tests check timed behaviour: a spawned
 * chest walking from an origin to a destination, a ball deactivating after its lifespan, and a
 * ghost deactivating at its animation end.
 */
using Host;
using MoreMountains.Feedbacks;
using Swords;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The parts that the duel scene does not use, each in a scene of its own objects.
    /// </summary>
    public class OwnObjectsTests
    {
        /// <summary>
        /// Advances simulated time in fixed 1/60 s frames, about seconds * 60 of them, so Run(1f)
        /// steps 60 frames and later checks land at predictable times.
        /// </summary>
        private static void Run(float seconds)
        {
            for (var frame = 0; frame < seconds * 60; frame++)
            {
                Engine.Frame(1f / 60f);
            }
        }

        [Fact]
        public void ChestSpawnerSpawnsAChestUnderItselfThatWalksFromOriginToDestination()
        {
            // The chest is built outside the registered scene and handed to the spawner as its
            // _chest, with a 2 s walk duration that the position checks below depend on.
            var chest = new GameObject("Chest").AddComponent<Chest>().With(("_chestPlace", ScriptableObject.CreateInstance<ChestPlace>()), ("_spawnWalkDuration", 2f));
            ChestSpawner spawner = null;
            Transform origin = null;
            Transform destination = null;
            // The callback only runs when scene 1 loads, so spawner, origin and destination stay
            // null until LoadScene below.
            Engine.RegisterScene(1, () =>
            {
                spawner = new GameObject("Chest Spawner").AddComponent<ChestSpawner>().With(("_chest", chest));
                spawner.transform.localPosition = new Vector3(5f, 0f, 0f);
                origin = new GameObject("Origin").transform;
                origin.localPosition = new Vector3(0f, 0f, 10f);
                destination = new GameObject("Destination").transform;
                destination.localPosition = new Vector3(0f, 0f, 2f);
            });
            SceneManager.LoadScene(1);

            // The spawner sits at x = 5 while origin and destination sit at x = 0, so the world x
            // check at the end shows the chest ends on the destination and is not offset by its
            // parent.
            spawner.SpawnChest(origin, destination);
            var spawned = Object.FindObjectOfType<Chest>();
            Assert.Same(spawner.transform, spawned.transform.parent);
            Run(1f);
            // Halfway through the 2 s walk, z moves linearly from 10 toward 2: 10 + (2 − 10) × 0.5
            // = 6.
            Assert.Equal(6f, spawned.transform.position.z, 1);
            // A total of 2.1 s passes the 2 s duration with a margin, so the chest must rest
            // exactly on the destination.
            Run(1.1f);
            Assert.Equal(2f, spawned.transform.position.z);
            Assert.Equal(0f, spawned.transform.position.x);
        }

        [Fact]
        public void DemoBallPlaysItsDeathFeedbackAndDeactivatesAfterItsLifespanAndDemoGhostAtItsAnimationEnd()
        {
            DemoBall ball = null;
            DemoGhost ghost = null;
            // Lifespan 1 s is checked on either side, at 0.9 s and about 1.1 s; the 0.5 s feedback
            // duration keeps the death feedback playing at the second check.
            Engine.RegisterScene(1, () =>
            {
                ball = new GameObject("Ball").AddComponent<DemoBall>();
                ball.LifeSpan = 1f;
                ball.DeathFeedback = new GameObject("Death Feedback").AddComponent<MMFeedbacks>();
                var part = ball.DeathFeedback.gameObject.AddComponent<MMFeedback>();
                part.Duration = 0.5f;
                ball.DeathFeedback.Feedbacks.Add(part);
                ghost = new GameObject("Ghost").AddComponent<DemoGhost>();
            });
            SceneManager.LoadScene(1);

            Run(0.9f);
            Assert.True(ball.gameObject.activeSelf);
            Assert.False(ball.DeathFeedback.IsPlaying);
            Run(0.2f);
            Assert.False(ball.gameObject.activeSelf);
            Assert.True(ball.DeathFeedback.IsPlaying);

            // The animation end is called directly rather than driven by frames, and the ghost
            // must deactivate at once.
            ghost.OnAnimationEnd();
            Assert.False(ghost.gameObject.activeSelf);
        }
    }
}
