using UnityEngine;
using Xunit;

// Rules the house's new classes carry for the jobs, each entered where the game enters it.
public class HouseRulesTests
{
    /// <summary>
    /// Each test starts on a fresh "Test" scene with no scene builder, so nothing is left over from
    /// another test.
    /// </summary>
    public HouseRulesTests()
    {
        EngineLoop.SceneBuilder = null;
        Application.LoadLevel("Test");
    }

    [Fact]
    public void TimerCallsOnceAfterItsDelayAndWaitsWhileStopped()
    {
        // as ComputingMinigame.Start sets up its round timer
        Timer timer = new GameObject("ComputingMinigameTimer").AddComponent<Timer>();
        int calls = 0;
        timer.call = t => calls++;
        timer.delay = 0.5f;
        timer.start();

        for (int frame = 0; frame < 10; frame++)
            EngineLoop.Step();
        // In 30 stopped frames there is no call: a stopped timer never fires.
        timer.stop();
        for (int frame = 0; frame < 30; frame++)
            EngineLoop.Step();
        Assert.Equal(0, calls);

        timer.start();
        for (int frame = 0; frame < 4; frame++)
            EngineLoop.Step();
        Assert.Equal(0, calls);
        // It fires between the 5th and 6th frame after the restart, and only once in the 30 frames
        // after.
        for (int frame = 0; frame < 2; frame++)
            EngineLoop.Step();
        Assert.Equal(1, calls);
        for (int frame = 0; frame < 30; frame++)
            EngineLoop.Step();
        Assert.Equal(1, calls);
    }
}
