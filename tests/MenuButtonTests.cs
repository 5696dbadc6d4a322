/*
 * Checks menu buttons that show or hide themselves on their first frame and respond to clicks sent
 * through UICamera. The store buttons show while no_ads is unpaid and hide once it is paid. The
 * rate button is created again after its popup prefab is registered in the PrefabLibrary. The
 * leaderboard and group buttons follow the sign-in state and the partner login.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuButtonTests : EngineTest
{
    [Fact]
    public void StoreButtonsShowWhileUnpaidAndOpenTheirPages()
    {
        Application.openedUrls.Clear();
        GameObject moreGames = new GameObject("MoreGames", typeof(MoreGamesButton));
        GameObject removeAds = new GameObject("RemoveAds", typeof(RemoveAdsButton));
        GameObject rate = new GameObject("Rate", typeof(RateGameButton));
        Frames(1);
        Assert.True(moreGames.activeSelf && removeAds.activeSelf);
        // The rate button starts hidden here, before any rate popup prefab is registered.
        Assert.False(rate.activeSelf);

        UICamera.Notify(moreGames, "OnClick", null);
        UICamera.Notify(removeAds, "OnClick", null);
        // Only More Games opens a store page; Remove Ads opens the no-ads popup instead.
        Assert.Equal(new[] { "market://search?q=pub:Example+Publisher" }, Application.openedUrls);
        Assert.NotNull(Object.FindObjectOfType<NoAdsPopup>());

        var prefabs = new GameObject("Prefabs");
        // The holder is inactive, so its prefab child is inactive too and FindObjectOfType below
        // finds only the popup the button creates.
        prefabs.SetActive(false);
        PrefabConfig config = prefabs.AddComponent<PrefabConfig>();
        var ratePrefab = new GameObject("RatePrefab", typeof(RateGamePopup));
        ratePrefab.transform.parent = prefabs.transform;
        config.Popups = new List<IngamePopup> { ratePrefab.GetComponent<RateGamePopup>() };
        PrefabLibrary.Add(new List<PrefabConfig> { config });
        rate = new GameObject("Rate", typeof(RateGameButton));
        Frames(1);
        UICamera.Notify(rate, "OnClick", null);
        Assert.NotNull(Object.FindObjectOfType<RateGamePopup>());

        Billing.SetPaid("no_ads", true);
        try
        {
            Assert.False(new GameObject("RemoveAds", typeof(RemoveAdsButton)).activeSelf);
            Assert.False(new GameObject("MoreGames", typeof(MoreGamesButton)).activeSelf);
        }
        finally
        {
            // The paid state is reset in finally so that later tests see no_ads unpaid again.
            Billing.SetPaid("no_ads", false);
        }
    }

    [Fact]
    public void LeaderboardsAndGroupButtonsFollowTheSignIn()
    {
        Application.openedUrls.Clear();
        Social.shownScreens.Clear();
        LeaderboardAchievementService.ProcessAuthentication(false);
        Auth.Login(PartnerKind.None);
        GameObject leaderboards = new GameObject("Leaderboards", typeof(LeaderboardsButton));
        GameObject group = Made<OkGroupButton>(b => b.okGroupUrl = "https://ok.ru/group").gameObject;
        Frames(1);
        // While signed out and logged in with no partner, both buttons hide.
        Assert.False(leaderboards.activeSelf || group.activeSelf);

        LeaderboardAchievementService.ProcessAuthentication(true);
        Auth.Login(PartnerKind.OkAndroid);
        UICamera.Notify(leaderboards, "OnClick", null);
        UICamera.Notify(group, "OnClick", null);
        // The leaderboards button opens the achievements screen, and the group button opens its
        // URL.
        Assert.Equal(new[] { "achievements" }, Social.shownScreens);
        Assert.Equal(new[] { "https://ok.ru/group" }, Application.openedUrls);

        // A group button without a URL stays hidden, and so does one made while a game level is
        // loaded.
        Assert.False(new GameObject("Group", typeof(OkGroupButton)).activeSelf);
        GameScene.Load(GameScene.Level(3, 3, 2, 5, 100));
        Assert.False(Made<OkGroupButton>(b => b.okGroupUrl = "https://ok.ru/group").gameObject.activeSelf);
        // Signs out again so the sign-in state does not carry into later tests.
        LeaderboardAchievementService.ProcessAuthentication(false);
    }
}
