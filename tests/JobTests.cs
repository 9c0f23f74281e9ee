using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so all tests stay in this one class, which xunit runs one at a time.
public class JobTests
{
    private readonly StringWriter _output = new StringWriter();
    private Scene _scene;

    public JobTests()
    {
        Console.SetOut(_output);
        UnityPurchasing.ApprovePurchases(false);
    }

    private void Start(string options) => _scene = new Scene(options.Split(' ', StringSplitOptions.RemoveEmptyEntries));

    /// <summary>Runs the start's commands and returns what they printed.</summary>
    private string Do(params string[] commands)
    {
        _output.GetStringBuilder().Clear();
        foreach (var command in commands)
            _scene.Command(command);
        return _output.ToString();
    }

    private static GameObject Find(string name) => EngineLoop.Objects.First(o => o.name == name);

    private static int Count(string output, string line) => output.Split('\n').Count(l => l == line);

    [Fact]
    public void CreditsOpenFadesInTheLocalizedTitle()
    {
        Start("--language ChineseSimp");
        var title = _scene.Credits.GameTitleText;
        Do("show credits true", "wait 1");
        Assert.InRange(title.color.a, 0.2f, 0.4f);
        Do("wait 1");
        Assert.Equal(1, title.color.a, 3);
        Assert.Equal("我们的游戏", title.text);
        Assert.Equal("ChineseSimpFont", title.font.name);
    }

    [Theory]
    [InlineData("", "open URL https://www.instagram.com/examplestudio/\n")]
    [InlineData("--apps instagram", "")]
    public void SocialButtonOpensTheInstagramAppElseTheWebPage(string options, string webPage)
    {
        Start(options);
        Assert.EndsWith("vibrate medium\nopen URL instagram://user?username=examplestudio\n", Do("show credits true", "tap SocialMediaButton"));
        Assert.Equal("> wait 0.1\n" + webPage, Do("wait 0.1"));
    }

    [Theory]
    [InlineData("--language ChineseSimp")]
    [InlineData("--device-language ChineseTraditional")]
    public void SocialButtonOpensWeiboForAChinesePlayerOnceAnOpen(string options)
    {
        Start(options);
        var output = Do("show credits true", "show credits true", "tap SocialMediaButton");
        Assert.Equal(1, Count(output, "open URL https://www.weibo.com/0000000000"));
        Assert.Equal(1, Count(output, "vibrate medium"));
        Assert.DoesNotContain("instagram", output);
        Assert.Equal("Weibo", _scene.Credits.SocialMediaImage.sprite.name);
    }

    [Fact]
    public void DiscordButtonOpensTheInvite()
    {
        Start("");
        Assert.Contains("vibrate medium\nopen URL https://discord.gg/example-invite\n", Do("show credits true", "tap DiscordButton"));
    }

    [Fact]
    public void CreditsCloseButtonFadesOutThenHidesThePanel()
    {
        Start("");
        Assert.Contains("vibrate light", Do("show credits true", "wait 2", "tap CloseButton", "wait 1"));
        Assert.True(_scene.Credits.Panel.activeSelf);
        Do("wait 1");
        Assert.False(_scene.Credits.Panel.activeSelf);

        Do("show credits true", "wait 1", "hide credits", "wait 1", "show credits true", "wait 2");
        Assert.True(_scene.Credits.Panel.activeSelf);
    }

    [Fact]
    public void CreditsCloseIsIgnoredUnlessAllowedAndOpen()
    {
        Start("");
        Assert.DoesNotContain("vibrate", Do("show credits false", "wait 2", "tap CloseButton", "wait 2"));
        Assert.True(_scene.Credits.Panel.activeSelf);

        Assert.DoesNotContain("vibrate", Do("hide credits", "wait 1", "tap CloseButton", "hide credits", "wait 1"));
        Assert.False(_scene.Credits.Panel.activeSelf);
        Assert.Equal(0, _scene.Credits.GameTitleText.color.a);

        _scene.Credits.SpecialThanksText.text = "changed";
        Do("show credits true");
        Assert.Equal("Special thanks to our players and friends", _scene.Credits.SpecialThanksText.text);
    }

    [Fact]
    public void SupportOpensWithStorePricesAndFadesInTierByTier()
    {
        Start("--language ChineseSimp");
        var support = _scene.Support;
        Do("wait 0.1", "show support", "wait 0.3");
        Assert.True(support.ExtremeLoveTitle.color.a > support.GreatLoveTitle.color.a);
        Assert.True(support.GreatLoveTitle.color.a > support.GenerousLoveTitle.color.a);
        Assert.Equal(0, support.NoTitle.color.a);
        Assert.Equal(new[] { "$9.99", "$4.99", "$0.99" }, new[] { support.ExtremeLovePrice.text, support.GreatLovePrice.text, support.GenerousLovePrice.text });
        Assert.Equal("超级爱", support.ExtremeLoveTitle.text);
        Assert.Equal("ChineseSimpFont", support.NoTitle.font.name);
        Do("wait 0.8");
        Assert.Equal(1, support.NoTitle.color.a, 3);
    }

    [Fact]
    public void SupportIgnoresTapsWhileHidingOrFadingIn()
    {
        Start("");
        Do("wait 0.1", "show support", "wait 1.2", "tap NoLoveButton", "wait 0.5");
        Assert.Contains("GreatLoveButton can't be tapped", Do("tap GreatLoveButton"));
        Do("wait 1", "show support", "wait 0.5");
        Assert.DoesNotContain("vibrate", Do("tap GreatLoveButton", "tap NoLoveButton", "wait 0.1"));
        Do("wait 0.7");
        Assert.Contains("vibrate medium", Do("tap GreatLoveButton"));
    }

    [Theory]
    [InlineData("--offline")]
    [InlineData("")]
    public void TierTapShowsTheConnectionPopupWithoutStoreOrNetwork(string options)
    {
        Start(options);
        Do("wait 0.1");
        Application.internetReachability = NetworkReachability.NotReachable;
        Do("show support", "wait 1.2");
        Assert.Equal(options == "" ? "$4.99" : "", _scene.Support.GreatLovePrice.text);
        Assert.DoesNotContain("vibrate", Do("tap GreatLoveButton", "wait 0.1"));
        Assert.True(_scene.Popup.Panel.activeSelf);
        Assert.Equal("Can't reach the store. Please check your connection.", _scene.Popup.MessageText.text);
        Assert.False(_scene.Support.Purchasing);
    }

    [Fact]
    public void UnpaidPurchaseShowsTheFailurePopupOnce()
    {
        Start("");
        var output = Do("wait 0.1", "show support", "wait 1.2", "tap ExtremeLoveButton", "tap ExtremeLoveButton", "wait 0.1");
        Assert.Equal(1, Count(output, "vibrate medium"));
        Assert.Equal("The purchase did not go through.", _scene.Popup.MessageText.text);
        Assert.False(_scene.Support.Purchasing);
        Do("tap PopupOkButton");
        Assert.False(_scene.Popup.Panel.activeSelf);
        Assert.True(_scene.Support.Panel.activeSelf);
    }

    [Theory]
    [InlineData("ExtremeLove", "0.5", "--level 1", "iap_thankyou_English", "Thank you! Let's go on together.")]
    [InlineData("GreatLove", "0.3", "--level 1000 --language ChineseSimp", "iap_thankyou_ChineseSimp", "什么也没发生，故事继续。")]
    [InlineData("GenerousLove", "0.1", "--level 7", "iap_thankyou_English", "...")]
    public void ApprovedPurchaseThanksThePlayerThenTheLevelGoesOn(string tier, string volume, string options, string thankYou, string line)
    {
        Start(options);
        Do("wait 0.1", "show support", "wait 1.2");
        UnityPurchasing.ApprovePurchases(true);
        var output = Do($"tap {tier}Button", "wait 1.2");
        Assert.Contains($"sound iap_love_effect volume {volume}", output);
        Assert.DoesNotContain(thankYou, output);
        Assert.False(_scene.Support.Panel.activeSelf);
        Assert.True(Find($"{tier}Particle").activeSelf);
        Assert.Contains($"sound {thankYou} volume 1", Do("wait 1"));
        Do("wait 4.8");
        Assert.Equal("...", _scene.Level.DialogueText.text);
        Do("wait 0.2");
        Assert.Equal(line, _scene.Level.DialogueText.text);

        Do("show support", "wait 1.2");
        Assert.Equal(_scene.Support.PurchasedColor, Find($"{tier}Button").GetComponent<Image>().color);
        Assert.NotEqual("", Find($"{tier}Price").GetComponent<Text>().text);
        Assert.DoesNotContain("$", Find($"{tier}Price").GetComponent<Text>().text);
        Assert.Contains("can't be tapped", Do($"tap {tier}Button"));
    }

    [Fact]
    public void DecliningHidesThePanelAndTheLevelGoesOn()
    {
        Start("");
        Assert.Contains("vibrate medium", Do("show support", "wait 1.2", "tap NoLoveButton", "wait 1.2"));
        Assert.False(_scene.Support.Panel.activeSelf);
        Assert.Equal("Thank you! Let's go on together.", _scene.Level.DialogueText.text);

        Do("show support", "wait 1.2", "tap NoLoveButton", "wait 0.5", "show support", "wait 1.2");
        Assert.True(_scene.Support.Panel.activeSelf);
    }

    [Theory]
    [InlineData("", true)]
    [InlineData("--offline", false)]
    public void WatchAdPlaysAnAdOnlyWhenOneIsReady(string options, bool played)
    {
        Start(options);
        Assert.Equal(played, Do("show support", "wait 1.2", "tap WatchAdButton").Contains("ad played"));
    }

    [Fact]
    public void PopupOkHidesItAndRunsTheCallback()
    {
        Start("");
        var hidden = 0;
        _scene.Popup.ShowPanel("message", () => hidden++);
        Do("tap PopupOkButton");
        Assert.Equal(1, hidden);
        Assert.False(_scene.Popup.Panel.activeSelf);
    }
}
