using Xunit;

public class LoginTests
{
    [Fact]
    public void GuestWithoutRoleIsAskedToCreateOne()
    {
        Player.Start();
        Player.Do("click UIPreLogin/btnGuest");
        string screen = Player.RunUntil("== UICreateRole");
        Assert.Contains("== UILogin", screen);
    }
}
