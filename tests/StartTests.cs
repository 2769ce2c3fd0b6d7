/*
 * Smoke test: joins after 1 s, runs 4 more seconds, and requires no printed exception and a
 * spawned soldier of ours.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheSceneIsBuiltAndRunsWithNoExceptionPrinted()
    {
        using (Scene s = new Scene().Run("wait 1", "click RoomNGUI_Controller act_DeltaJoin", "wait 4"))
        {
            Assert.DoesNotContain("Exception", s.Printed);
            Assert.True(Scene.Get<RoomController>("RoomController").ourPlayer);
        }
    }
}
