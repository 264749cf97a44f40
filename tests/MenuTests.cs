/*
 * Covers the main menu's side screens by clicking through them and reading the screen dump, the
 * saved values and the log. Customisation unlocks characters through a confirm popup and opens
 * themes by level, and a popup announces characters whose price is now reached. The settings popup
 * toggles sound and haptics, the name field is kept, and store purchases go through only when
 * approved. The more-diamonds reward is added step by step, and the ad-service panel shows and
 * reports clicks. Tests that start AdService rely on Dispose to stop it, and Dispose also clears
 * the engine.
 */
using System;
using SytaVex.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SytaVex.Tests
{
    /// <summary>
    /// The menus: customisation, new-character popup, settings, name, purchases, more diamonds,
    /// cross-promotion panel and tapping the player.
    /// </summary>
    public class MenuTests : IDisposable
    {
        public void Dispose()
        {
            AdService.Stop();
            Engine.Clear();
        }

        [Fact]
        public void CustomisationUnlocksThroughTheConfirmPopupAndOpensThemesByLevel()
        {
            var game = World.Start().game;
            // 60 diamonds covers the 50-diamond character, leaving 10 after the purchase.
            DataManager.AddDiamonds(60);
            var screen = World.Type("click bCustom", "wait 1", "screen");
            // The characters tab is open at first, so its button is off.
            Assert.Contains("Button SceneGame/Canvas/MenuCustom/bCharacters (off)", screen);
            // Card #10 is priced at 50 and shown as buyable, card #2 is locked, and a click on a
            // locked card is refused.
            Assert.Contains("MCCharacter(Clone)#10/tDiamonds: 50 Diams", screen);
            Assert.Contains("MCCharacter(Clone)#10/iUnlocked", screen);
            Assert.Contains("MCCharacter(Clone)#2/iLocked", screen);
            Assert.Contains("not interactable", World.Type("click MCCharacter(Clone)#2"));

            // buttonLeft cancels the popup, so the diamonds stay at 60 and character index 9,
            // which is card #10, stays locked.
            var popup = World.Type("click MCCharacter(Clone)#10", "screen");
            Assert.Contains("mainText: Unlock this character for 50 diamonds ?", popup);
            World.Type("click buttonLeft");
            Assert.Equal(60, DataManager.GetDiamonds());
            Assert.False(DataManager.IsUnlockNumCharacter(9));

            // buttonRight confirms the purchase: 60 - 50 = 10 diamonds, index 9 is unlocked and
            // selected, and its model is created under the player and marked selected.
            World.Type("click MCCharacter(Clone)#10", "click buttonRight", "wait 0.5");
            Assert.Equal(10, DataManager.GetDiamonds());
            Assert.True(DataManager.IsUnlockNumCharacter(9));
            Assert.Equal(9, DataManager.GetNumCharacter());
            Assert.NotNull(Commands.Find("player/character10(Clone)"));
            Assert.Contains("MCCharacter(Clone)#10/iSelected", World.Type("screen"));

            // Opening themes turns its own tab button off and slides the themes list to x 0 while
            // the characters list moves off to the left.
            World.Type("click bThemes", "wait 1");
            Assert.False(game.menuCustom.bThemes.interactable);
            Assert.Equal(0f, game.menuCustom.themes.GetComponent<RectTransform>().anchoredPosition.x);
            Assert.True(game.menuCustom.characters.GetComponent<RectTransform>().anchoredPosition.x < 0);
            // Theme #2 is locked at level 1, and after one NextLevel it can be picked, which saves
            // theme index 1 and shows sky sprite 1.
            Assert.Contains("not interactable", World.Type("click MCTheme(Clone)#2"));
            DataManager.NextLevel();
            World.Type("wait 0.2", "click MCTheme(Clone)#2");
            Assert.Equal(1, DataManager.GetNumTheme());
            Assert.Equal(game.resourcesManager.skies[1], game.background.image.sprite);

            // Clicking the card given without a number sets the saved character to -1, and back
            // returns to the main menu.
            World.Type("click MCCharacter", "click bBack", "wait 1");
            Assert.Equal(-1, DataManager.GetNumCharacter());
            Assert.Equal(Game.Status.Menu, game.status);
            World.NoException();
        }

        [Fact]
        public void TheNewCharacterPopupListsCharactersWhosePriceWasPassedAndGoOpensTheList()
        {
            var game = World.Start().game;
            // Collecting the 50-diamond reward and then going to the challenge grid and back
            // brings up the popup, which lists three characters for that total.
            World.Type("click ButtonMoreDiamonds", "wait 2", "click bChallenges", "wait 1", "click bBack", "wait 1");
            var popup = Commands.Find("PopupCharacters(Clone)");
            Assert.NotNull(popup);
            Assert.Equal(3, popup.GetComponent<PopupCharacters>().characters.transform.childCount);
            // bLater destroys the popup.
            World.Type("click bLater", "wait 0.1");
            Assert.True(popup == null);

            // With 50 more diamonds the popup comes back on the next return from the grid, and bGo
            // opens customisation on its characters list, whose tab button is off.
            DataManager.AddDiamonds(50);
            World.Type("click bChallenges", "wait 1", "click bBack", "wait 1", "click bGo", "wait 1");
            Assert.Equal(Game.Status.MenuCustom, game.status);
            Assert.False(game.menuCustom.bCharacters.interactable);
            World.NoException();
        }

        [Fact]
        public void SettingsToggleSoundsAndHapticsAndOpenThePrivacyLink()
        {
            World.Start();
            World.Type("click bSetting", "wait 0.5");
            var setting = Commands.Find("PopupSetting(Clone)").GetComponent<PopupSetting>();
            // A white button means the setting is on, and one click turns sound effects off.
            Assert.Equal(Color.white, setting.buttonSoundEffect.image.color);

            World.Type("click buttonSoundEffect");
            Assert.NotEqual(Color.white, setting.buttonSoundEffect.image.color);
            // With both settings off, the following clicks make neither a sound nor a haptic
            // pulse.
            var output = World.Type("click buttonVibration", "click bCustom", "wait 1");
            Assert.DoesNotContain("[sound]", output);
            Assert.DoesNotContain("[haptic]", output);
            Assert.NotEqual(Color.white, setting.buttonVibration.image.color);
            // Turning vibration back on gives a haptic pulse on that same click, and with sound on
            // again the next clicks log a sound.
            Assert.Contains("[haptic]", World.Type("click buttonVibration"));
            Assert.Contains("[sound]", World.Type("click buttonSoundEffect", "click bBack", "wait 1"));

            // The privacy button opens its page through the url log.
            Assert.Contains("[url] https://www.sytavex.com/privacy-policy", World.Type("click buttonDataPrivacy"));
            World.Type("click buttonClose", "wait 0.1");
            // Closing destroys the popup, which Unity's == null reports as null.
            Assert.True(setting == null);
            World.NoException();
        }

        [Fact]
        public void ATypedNameIsShownAndKeptAndAnEmptyOneFallsBack()
        {
            var game = World.Start().game;
            // The typed name is saved and also shown on the label above the player.
            World.Type("type inputField Zoe");
            Assert.Equal("Zoe", DataManager.GetPseudo(""));
            Assert.Equal("Zoe", game.player.playerPseudo.pseudoText.text);

            // Submitting an empty field falls back to the kept name, both on the menu label and on
            // the player.
            var screen = World.Type("type inputField", "screen");
            Assert.Contains("TextPlayerName: Zoe", screen);
            Assert.Equal("Zoe", game.player.playerPseudo.pseudoText.text);
            World.NoException();
        }

        [Fact]
        public void PurchasesAreRefusedUnlessTheStoreApprovesThem()
        {
            // The ad service must be started for the menu panel to show, so the banner is up
            // before the purchase.
            AdService.Start();
            var game = World.Start().game;
            World.RunUntil(() => game.ads.IsShow(), 3);
            // Without store approval the purchase is logged as unpaid and ads stay on.
            var output = World.Type("click bNoAds");
            Assert.Contains("unpaid", output);
            Assert.True(DataManager.GetAdsShow());

            // The approval covers one purchase only; the buy on the revive screen below fails
            // again until it is set a second time.
            UnityEngine.Purchasing.UnityPurchasing.approveNextPurchase = true;
            output = World.Type("click bNoAds");
            // Removing ads hides the banner and the panel, and it turns interstitials off.
            Assert.Contains("[ads] banner hidden", output);
            Assert.False(DataManager.GetAdsShow());
            Assert.False(game.ads.IsShow());
            Assert.False(game.adsManager.IsInterstitial());

            World.Type("click bPlay");
            Assert.True(World.RunUntil(() => game.menuRevive.bSkip.gameObject.activeInHierarchy, 20));
            // This buy is not approved, so 0 lives remain and bReviveLife has nothing to spend.
            World.Type("wait 0.5", "click bBuyLife", "click bReviveLife");
            Assert.Equal(0, DataManager.GetLifes());
            UnityEngine.Purchasing.UnityPurchasing.approveNextPurchase = true;
            // The approved buy gives 10 lives.
            World.Type("click bBuyLife", "wait 0.6");
            Assert.Contains("textLife: 10", World.Type("screen"));

            // With ads removed, a skip shows no interstitial, unlike in LevelTests, and the panel
            // stays hidden back on the menu.
            output = World.Type("click bSkip", "wait 1");
            Assert.DoesNotContain("[ads] interstitial", output);
            Assert.Equal(Game.Status.Menu, game.status);
            Assert.False(game.ads.IsShow());
            World.NoException();
        }

        [Fact]
        public void MoreDiamondsAddsTheRewardOneByOneAndIsOffWithoutAVideo()
        {
            World.Start();
            var output = World.Type("click ButtonMoreDiamonds", "wait 0.1");
            // The reward is counted up one diamond at a time: after 0.1 seconds only part of the
            // 50 has arrived, and after another second all of it has.
            Assert.InRange(DataManager.GetDiamonds(), 2, 49);
            Assert.Contains("[sound] Diamond", output);
            World.Type("wait 1");
            Assert.Equal(50, DataManager.GetDiamonds());

            // With no rewarded video ready, the button turns off within 0.2 seconds.
            AdNetwork.rewardedReady = false;
            Assert.Contains("Button SceneGame/Canvas/ButtonMoreDiamonds (off)", World.Type("wait 0.2", "screen"));
            World.NoException();
        }

        [Fact]
        public void TheCrossPromotionPanelShowsOnTheMenuAndReportsItsClick()
        {
            AdService.Start();
            var game = World.Start().game;
            Assert.True(World.RunUntil(() => game.ads.IsShow(), 3));
            // The panel advertises a game other than the host's own key.
            Assert.NotEqual("host-game", game.ads.ad.game_key);
            World.Type("wait 1");
            // With the panel up, the camera moves to x 0.9 and the name field sits near x -230;
            // without the service the camera stays at x 0.
            Assert.Equal(new Vector3(0.9f, 4, -10), game.cam.cam.transform.position);
            Assert.InRange(game.menu.nameInputField.inputField.GetComponent<RectTransform>().anchoredPosition.x, -231, -229);

            // Clicking the panel opens the ad's link and reports the click to the ad service's
            // click endpoint.
            var output = World.Type("click bAd", "wait 0.5");
            Assert.Contains("[url] " + game.ads.ad.link, output);
            Assert.Contains("[ad-service] /v1/ads/click", output);

            World.Type("click bPlay");
            // Starting play hides the panel.
            Assert.False(game.ads.IsShow());
            World.NoException();
        }

        [Fact]
        public void WithTheAdServiceDownThePanelStaysHidden()
        {
            var game = World.Start().game;
            // AdService is not started here, so two seconds pass with no panel and no camera
            // shift.
            World.Type("wait 2");
            Assert.False(game.ads.IsShow());
            Assert.Equal(new Vector3(0, 4, -10), game.cam.cam.transform.position);
            World.NoException();
        }

        [Fact]
        public void TappingThePlayerOnTheMenuChangesItsAnimation()
        {
            var game = World.Start().game;
            World.Type("wait 1");
            var animator = game.player.GetComponentInChildren<Animator>();
            // The Idle animator integer is read before the tap so the change can be seen.
            int idle = animator.GetInteger("Idle");
            var output = World.Type("tapon player");
            Assert.Contains("[sound] ButtonClic", output);
            Assert.NotEqual(idle, animator.GetInteger("Idle"));
            World.NoException();
        }
    }
}
