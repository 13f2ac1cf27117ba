using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void J03_EnterTheGame()
    {
        Player p = EnterGame("Pip");
        Assert.Equal("Pip", p._nickname);
        Assert.Equal(PlayerCondition.Active, p._currentPlayerCondition);
        Assert.True(p._isHostPlayer);
    }
}
