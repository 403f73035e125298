/*
 * xUnit checks of the platforms: the ring that PlatformsManager keeps, the weights that pick
 * platform types, the falling, moving and up-down types, piranhas and the following camera. Each
 * test starts the game through Play. It may change a platform through the LandingScript that
 * Play.Next gives, set GameManager's jump count, or place a piranha by hand, and then asserts on
 * the text returned by Play.Jump and Play.Do and on the transforms.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Job 3's rules, 6's other deaths and 23: the platform ring, its types, piranhas and the camera.
    public class PlatformTests
    {
        [Fact]
        public void TheRingMovesTheFrontPlatformPastTheLastWithAGapAndNoFireflyTwice()
        {
            Play.Start();
            PlatformsManager manager = PlatformsManager.Instance;
            Transform front = manager.platforms[0];

            // Twelve platforms form the ring. One call moves the front platform to index 11, and
            // the returned target is the fifth child under the first child of the new front
            // platform.
            Transform target = manager.GetNextPlatform();

            Assert.Same(front, manager.platforms[11]);
            Assert.Same(manager.platforms[0].GetChild(0).GetChild(4), target);
            float gap = manager.platforms[10].position.z - manager.platforms[9].position.z;
            // Consecutive platforms are spaced 10 to 20 apart along z, and a platform's model is 2
            // to 3 wide.
            Assert.InRange(gap, 10, 20);
            Assert.InRange(manager.platforms[10].GetChild(0).localScale.x, 2, 3);
            // Each pair of neighbours is checked, so no two platforms in a row both show a
            // firefly.
            for (int i = 1; i < 11; i++)
            {
                Assert.False(manager.platforms[i - 1].Find("FireFly").gameObject.activeSelf && manager.platforms[i].Find("FireFly").gameObject.activeSelf);
            }
        }

        [Fact]
        public void EveryTenthJumpShiftsTheWeightsTowardHarderPlatforms()
        {
            Play.Start();
            Play.Jump();
            GameManager.Instance.jumpCount = 8;
            // Setting the count to 8 before this jump lines up the following jump as the tenth,
            // the one that shifts the weights.
            Play.Jump();
            float[] before = PlatformsManager.Instance.Weights.ToArray();

            Play.Jump();

            // For weights [a, b, c, d], the tenth jump gives [a − 10, b + 15, c + 5, d + 5].
            Assert.Equal(new[] { before[0] - 10, before[1] + 15, before[2] + 5, before[3] + 5 }, PlatformsManager.Instance.Weights);
        }

        [Fact]
        public void AFallingPlatformDropsTheFrogIntoTheWater()
        {
            Play.Start();
            // The type is set on the next platform before the jump, so the frog lands on a falling
            // one.
            Play.Next().SetType((int)PlatformType.falling);

            string screen = Play.Jump() + Play.Do("offline", "wait 1");

            Assert.Contains("sound: Crack", screen);
            Assert.Contains("frog: in the water", screen);
            Assert.Contains("state: GameOver", screen);
        }

        [Fact]
        public void ALeftRightPlatformMovesAndAnUpDownOnePlaysItsClip()
        {
            Play.Start();
            LandingScript next = Play.Next();
            next.SetType((int)PlatformType.leftRight);
            float x = next.transform.position.x;

            Play.Do("wait 1");

            Assert.NotEqual(x, next.transform.position.x);
            // The second argument of 0 is passed together with the UpDown type, and the clip shows
            // after a zero-length wait.
            next.SetType((int)PlatformType.UpDown, 0);
            Assert.Contains("animation Model: UPDOWN", Play.Do("wait 0"));
        }

        [Fact]
        public void APiranhaInTheGapEatsTheFrogAndIsPutAwayBehindTheCamera()
        {
            Play.Start();
            Transform piranha = PlatformsManager.Instance.piranahs[0];
            Vector3 from = PlayerController.Instance.transform.position, to = PlayerController.Instance.tar.position;
            piranha.gameObject.SetActive(true);
            // Halfway between the frog and its target and 0.3 up puts the piranha on the jump's
            // path.
            piranha.position = (from + to) / 2 + Vector3.up * 0.3f;

            string eaten = Play.Do("offline") + Play.Jump();

            Assert.Contains("frog: held by a piranha", eaten);
            Assert.Contains("state: GameOver", eaten);
            Assert.True(FollowTarget.Stop);

            // A piranha one unit behind the camera is deactivated on the next update, and so is
            // its group.
            piranha.position = Camera.main.transform.position - Vector3.forward;
            Play.Do("wait 0.1");
            Assert.False(piranha.gameObject.activeSelf);
            Assert.False(piranha.GetComponent<PiranahJump>().PiranaGroupe.activeSelf);
        }

        [Fact]
        public void TheCameraFollowsTheFrog()
        {
            Play.Start();
            float z = Camera.main.transform.position.z;

            Play.Jump();

            // The last argument compares to one decimal place, so the camera must stay 12 behind
            // the frog to that precision, having moved forward more than 9.
            Assert.Equal(PlayerController.Instance.transform.position.z - 12, Camera.main.transform.position.z, 1);
            Assert.True(Camera.main.transform.position.z > z + 9);
        }
    }
}
