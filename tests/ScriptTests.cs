/*
 * Tests two components on their own, with no host or scene: the internet check and the text form
 * of a swipe.
 */
using System.Diagnostics;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Jobs 25 and 26: scripts that stand on their own.
    public class ScriptTests
    {
        [Fact]
        public void CheckConnexionSaysFalseWithoutInternetAndReturnsPromptly()
        {
            CheckInternet check = new GameObject("CheckInternet").AddComponent<CheckInternet>();
            Stopwatch watch = Stopwatch.StartNew();

            Assert.False(check.CheckConnexion());
            // Without a connection, the check must give up within ten seconds rather than hang.
            Assert.True(watch.Elapsed.TotalSeconds < 10);
        }

        [Fact]
        public void SwipeActionPrintsDirectionFromToDeltaAndTimeWithTwoDecimals()
        {
            SwipeAction swipe = new SwipeAction
            {
                direction = SwipeDirection.Up,
                startPosition = new Vector2(10, 20),
                endPosition = new Vector2(10, 320),
                rawDirection = new Vector2(0, 300),
                duration = 0.5f
            };

            // Vectors print with one decimal and the duration with two, so 0.5f becomes 0.50s.
            Assert.Equal("[SwipeAction: Up, From (10.0, 20.0), To (10.0, 320.0), Delta (0.0, 300.0), Time 0.50s]", swipe.ToString());
        }
    }
}
