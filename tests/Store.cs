using BazaarPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Store : Play
{
    [Fact]
    public void AnUnpaidPurchaseFailsAndAPaidOneAddsCoinsInTheMenuAndInALevelsShop()
    {
        Host.Start();
        Do("frames 1", "call MenuController PurchaseProduct 0");
        // The wait panel stays up until the purchase result arrives two frames later.
        Assert.True(Go("WaitPanel").activeSelf);
        Do("frames 2");
        Assert.False(Go("WaitPanel").activeSelf);
        Assert.Contains("Purchase failed", Output.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));

        // Setting Paying makes later purchases succeed, and product 1 adds 500 coins.
        BazaarIAB.Paying = true;
        Do("call MenuController PurchaseProduct 1", "frames 2");
        Assert.Equal(500, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("500", Get<Text>("CoinText").text);

        // Coin pack 0 in the level shop adds 100, updates the level's coin text, closes the shop
        // and sets the time scale back to 1.
        Do("call MenuController SetLevel Level2", "call MenuController OpenLevel", "frames 10", "call GameController ShowShop true", "call GameController BuyCoin 0", "frames 2");
        Assert.Equal(600, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("600", Get<Text>("CurrentCoinTxt").text);
        Assert.False(Go("ShopPnl").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TapselTestInitialisesRequestsAndShowsItsAdAfterAnErrorBeforeInitialize()
    {
        Host.Start();
        // Requesting an ad before initialisation logs an error, and one frame later the request,
        // ad, open and close messages follow in that order.
        Do("load 5", "call TapselTest RequestAd");
        Assert.Contains("not initialized", Output.ToString());
        Do("frames 1");
        Assert.Matches("Requesting Ad\\s+We have ad\\s+open\\s+close", Output.ToString());
    }
}
