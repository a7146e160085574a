using Xunit;

public class ExampleTests : GameTest
{
    [Fact]
    public void BootStartsANewGame()
    {
        var player = Boot();
        Assert.True(GameManager.main.newGame);
        Assert.False(player.freeze);
    }
}
