/*
 * Opens the shop from the daily gift button and checks its preview snake. The shop camera must be
 * on, the snake must have 30 body parts, and its last part must move. A successful share must then
 * complete target nine, close the shop and turn the camera off.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void ThePreviewSnakeMovesAndSharingClosesTheShop()
    {
        Player.Start();
        LoginTests.GuestWithRole("商城蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        Player.Do("click UILogin/btnDailyGift");
        Player.RunUntil("== UIShop");
        ShopSnake snake = Object.FindObjectOfType<ShopSnake>();
        Assert.True(GameObject.FindGameObjectWithTag("ShopCamera").GetComponent<Camera>().enabled);
        Assert.Equal(30, snake.GetComponentsInChildren<SnakeBody>().Length);
        Transform tail = snake.GetComponentsInChildren<SnakeBody>()[29].transform;
        // The tail's height is compared across 0.3 s of play to show that the snake moves.
        float y = tail.localPosition.y;
        Player.Run(0.3f);
        Assert.NotEqual(y, tail.localPosition.y);

        Player.Do("click UIShop/btnShare");
        Player.RunUntil("分享成功");
        Player.RunUntil(() => TargetMgr.TargetComplete(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET9));
        Assert.DoesNotContain("== UIShop", Player.Screen());
        Assert.False(GameObject.FindGameObjectWithTag("ShopCamera").GetComponent<Camera>().enabled);
    }
}
