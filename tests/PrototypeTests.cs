using Player;
using Xunit;

namespace Tests
{
    // Job 27: the prototype scripts in the second scene.
    public class PrototypeTests
    {
        [Fact]
        public void TheFrogThrowsAtItsTargetOnceLandedTurnsToThePointerAndSpawnsItsEffect()
        {
            Play.Start(scene: "prototypes");

            Assert.Contains("animation Frog: Jump", Play.Do("wait 0.5", "swipe 540 500 540 900", "wait 2"));
            Assert.InRange(GameScene.Frog.transform.position.z, 6, 10);

            string turned = Play.Do("swipe 540 500 1000 900", "key space");
            Assert.Contains("facing", turned);
            Assert.Contains("particles Fx(Clone) at (" + GameScene.Frog.transform.position.x.ToString("F1"), turned);

            // A swipe up and to the right at 45 degrees on the screen throws the frog about as far right as ahead.
            Play.Start(scene: "prototypes");
            Play.Do("wait 0.5", "swipe 540 500 940 900", "wait 2");
            Assert.InRange(GameScene.Frog.transform.position.x / GameScene.Frog.transform.position.z, 0.9, 1.3);
        }
    }
}
