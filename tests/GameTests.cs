/*
 * Exercises the game scene's flow through host commands. It covers pausing and resuming by Escape
 * or buttons, the timed banner, restart and return to menu, the health and satiety bars with their
 * highlights, weapon pickups and attacks, food, rewarded ads, death, and sound effects. Assertions
 * read Game.Instance's GUI objects and state, Time.timeScale and the engine log, where Printed
 * counts exact lines such as sound or ad messages. Each test opens a fresh scene with sound, music
 * and ads as at first.
 */
using System.Linq;
using Survival;
using UnityEngine;
using Xunit;
using static Play;

public class GameTests
{
    [Fact]
    public void LevelStartsPlayWithLowMusicAndEscapePausesAndResumes()
    {
        Open("Loading");
        Assert.Equal(Game.GameState.Game, TheGame.state);
        Assert.True(TheGame.gameGUI.activeSelf && !TheGame.pauseGUI.activeSelf);
        // In play the music runs below full volume; the menu and the lose panel bring it back to
        // 1.
        Assert.True(MusicPlayer.Instance.audioSource.volume < 1f);
        Do("key Escape");
        Assert.Equal(Game.GameState.Pause, TheGame.state);
        // The state changes as soon as the key is handled, but the panels are checked only after a
        // 0.1 s wait.
        Do("wait 0.1");
        Assert.True(TheGame.pauseGUI.activeSelf && !TheGame.gameGUI.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Do("key Escape", "wait 0.1");
        Assert.Equal(Game.GameState.Game, TheGame.state);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseButtonShowsAVideoAdAboutHalfTheTime()
    {
        Open("Loading");
        // Forty pause and resume rounds; a count strictly between 0 and 40 shows the video ad is
        // shown sometimes but not every time.
        for (int i = 0; i < 40; i++)
            Do("click Pause", "click Resume");
        Assert.InRange(Printed("ad shown: video"), 1, 39);
    }

    [Fact]
    public void BannerAfterFourSecondsStopsTheGameAndClosePauses()
    {
        Open("Loading");
        // The banner is still hidden at 3.9 s and appears by 4.1 s, and it leaves the state None
        // with time stopped.
        Do("wait 3.9");
        Assert.False(TheGame.ebanner.activeSelf);
        Do("wait 0.2");
        Assert.True(TheGame.ebanner.activeSelf);
        Assert.Equal(Game.GameState.None, TheGame.state);
        Assert.Equal(0f, Time.timeScale);
        Do("click Close");
        Assert.False(TheGame.ebanner.activeSelf);
        Assert.Equal(Game.GameState.Pause, TheGame.state);
    }

    [Fact]
    public void BannerStoreOpensTheStoreLinkAndPauses()
    {
        Open("Loading");
        Do("wait 4.1", "click Store");
        // The Store button must print the store link exactly once, hide the banner and pause, just
        // as Close does.
        Assert.Equal(1, Printed("open url: market://details?id=com.example.promoapp"));
        Assert.False(TheGame.ebanner.activeSelf);
        Assert.Equal(Game.GameState.Pause, TheGame.state);
    }

    [Fact]
    public void RestartReloadsTheGameAndMenuLoadsTheMainMenu()
    {
        Open("Loading");
        var first = TheGame;
        Do("key Escape", "click Restart");
        // Restart must build a new Game instance, not reuse the old one.
        Assert.NotSame(first, TheGame);
        Assert.Equal(Game.GameState.Game, TheGame.state);
        Do("key Escape", "click Menu");
        Assert.Equal("MainMenu", Engine.scene);
        Assert.Equal(1f, MusicPlayer.Instance.audioSource.volume);
    }

    [Fact]
    public void StatsTickEachSecondAndDamageFlashesRed()
    {
        Open("Loading");
        // After just over a second, one tick has lowered satiety.
        Do("wait 1.1");
        Assert.True(TheGame.satietyBar.fillAmount < 1f);
        Player.GetHit(80);
        // From full health of 100, a hit of 80 leaves 20, so the bar fills 0.2 (checked to three
        // decimals).
        Assert.Equal(0.2f, TheGame.healthBar.fillAmount, 3);
        Assert.True(TheGame.healthBarHighlight.activeSelf && TheGame.healthBarTweener.Enabled);
        Assert.Equal(1f, TheGame.redRect.color.a);
        Do("wait 2");
        // The flash fades to a floor of 0.5 less relative health, and health regenerates.
        Assert.InRange(TheGame.redRect.color.a, 0.28f, 0.3f);
        Assert.True(Player.Health > 20f);
        Assert.NotEqual(Vector3.one, TheGame.healthBarTweener.transform.localScale);
    }

    [Fact]
    public void HighlightsSwitchAtThirtyPercentHealthAndThirtyFivePercentSatiety()
    {
        Open("Loading");
        // Values of 30 and 0.35 sit exactly on the thresholds and turn on no highlight, while 29
        // and 0.34 turn them on, so each switch happens strictly below its threshold.
        Player.Health = 30;
        Player.Satiety = 0.35f;
        Assert.False(TheGame.healthBarHighlight.activeSelf || TheGame.healthBarTweener.Enabled);
        Assert.False(TheGame.satietyBarHighlight.activeSelf || TheGame.satietyBarTweener.Enabled);
        Player.Health = 29;
        Player.Satiety = 0.34f;
        Assert.True(TheGame.healthBarHighlight.activeSelf && TheGame.satietyBarTweener.Enabled);
    }

    [Fact]
    public void DaggerComesAfterTwoSecondsAndPickupsUnlockAndEquip()
    {
        Open("Loading");
        // The attack button is hidden at start and gets the dagger sprite once the dagger arrives
        // at 2 s.
        Assert.False(TheGame.attackButtonSprite.gameObject.activeSelf);
        Do("wait 2.1");
        Assert.Equal("dagger", TheGame.attackButtonSprite.sprite.name);
        // Stepping to (0, 4) picks up the hammer and equips it at once: its button and model show
        // and the dagger model hides.
        Do("move 0 4");
        Assert.Equal("hammer", TheGame.attackButtonSprite.sprite.name);
        Assert.True(TheGame.hammerButton.gameObject.activeSelf && Player.hammer.model.activeSelf);
        Assert.False(Player.dagger.model.activeSelf);
        Do("click Dagger");
        Assert.Equal("dagger", TheGame.attackButtonSprite.sprite.name);
    }

    [Fact]
    public void AWeaponNotOwnedCannotBeChosen()
    {
        Open("Loading");
        Do("wait 2.1");
        Assert.False(TheGame.axeButton.gameObject.activeSelf);
        // onClick is invoked directly on the hidden button; its listeners still run, so the
        // unchanged sprite and hidden axe show that the choice itself is refused when the weapon
        // is not owned.
        TheGame.axeButton.onClick.Invoke();
        Assert.Equal("dagger", TheGame.attackButtonSprite.sprite.name);
        Assert.False(Player.axe.model.activeSelf);
    }

    [Fact]
    public void AttackHitsTheCreatureInReachOncePerCooldown()
    {
        Open("Loading");
        // The player ends 1.5 units from the zombie; the 0.04 s wait lets the swing land, and it
        // takes 8 to 12 off the zombie's 60.
        Do("wait 2.1", "move -20 18.4", "move -20 18.5", "click Attack", "wait 0.04");
        Assert.InRange(TheZombie.Health, 60f - 12f, 60f - 8f);
        var health = TheZombie.Health;
        // An attack right after a hit does nothing, and one half a second later lands again; a
        // landed hit plays no swing sound.
        Do("click Attack", "wait 0.04");
        Assert.Equal(health, TheZombie.Health);
        Do("wait 0.5", "click Attack", "wait 0.04");
        Assert.True(TheZombie.Health < health);
        Assert.Equal(0, Printed("sound: attack"));
    }

    [Fact]
    public void AMissPlaysTheSwingSound()
    {
        Open("Loading");
        // With nothing in reach, the attack misses and plays the swing sound once.
        Do("wait 2.1", "click Attack", "wait 0.04");
        Assert.Equal(1, Printed("sound: attack"));
    }

    [Fact]
    public void FoodGivesSatietyAndHealthOnce()
    {
        Open("Loading");
        // From satiety 0.2 and health 50, eating gives 0.6 satiety and 10 health.
        Player.Satiety = 0.2f;
        Player.Health = 50;
        var food = Engine.Find<Food>().Single();
        Do("move 5 0");
        Assert.Equal(0.8f, Player.Satiety, 3);
        Assert.Equal(60f, Player.Health, 3);
        Assert.Equal(1, Printed("sound: food"));
        // Walking away and back does not eat again: the food object is gone, and Eat on it returns
        // false.
        Do("move 0 0", "move 5 0");
        Assert.Equal(1, Printed("sound: food"));
        Assert.Empty(Engine.Find<Food>());
        Assert.False(food.Eat());
    }

    [Fact]
    public void RewardedAdsRefillHealthAndSatiety()
    {
        Open("Loading");
        Player.GetHit(50);
        Player.Satiety = 0.3f;
        // Each button shows one rewarded ad, and a finished ad refills its stat to full without
        // leaving play.
        Do("click Health", "click Satiety");
        Assert.Equal(2, Printed("ad shown: rewardedVideo"));
        Assert.Equal(100f, Player.Health);
        Assert.Equal(1f, Player.Satiety);
        Assert.Equal(Game.GameState.Game, TheGame.state);
    }

    [Theory]
    [InlineData("ad skipped")]
    [InlineData("ad failed")]
    public void AnAdThatDidNotFinishGivesNoReward(string ending)
    {
        Open("Loading");
        Player.GetHit(50);
        Player.Satiety = 0.3f;
        // Open makes ads finish; the first command here sets another outcome, so neither button
        // changes health or satiety.
        Do(ending, "click Health", "click Satiety");
        Assert.Equal(50f, Player.Health, 0);
        Assert.Equal(0.3f, Player.Satiety, 2);
        Assert.Equal(Game.GameState.Game, TheGame.state);
    }

    [Fact]
    public void DeathLeadsToTheLosePanelAndAnAdAndBackReturnsToTheMenu()
    {
        Open("Loading");
        Player.GetHit(150);
        Assert.Equal(1, Printed("sound: death"));
        // After death the state is Action at 2.9 s and Lose by 3.1 s, when the lose panel, a
        // rewarded ad and full-volume music appear.
        Do("wait 2.9");
        Assert.Equal(Game.GameState.Action, TheGame.state);
        Do("wait 0.2");
        Assert.Equal(Game.GameState.Lose, TheGame.state);
        Assert.True(TheGame.loseGUI.activeSelf);
        Assert.Equal(1, Printed("ad shown: rewardedVideo"));
        Assert.Equal(1f, MusicPlayer.Instance.audioSource.volume);
        Do("key Escape");
        Assert.Equal("MainMenu", Engine.scene);
    }

    [Fact]
    public void DamageAfterDeathIsIgnored()
    {
        Open("Loading");
        Player.GetHit(150);
        // A hit after death plays neither the death sound nor the bag sound a second time.
        Player.GetHit(10);
        Assert.Equal(1, Printed("sound: death"));
        Assert.Equal(1, Printed("sound: bag (volume 1)"));
    }

    [Fact]
    public void SoundEffectsPlayThroughTheUISoundsPrefabAndNoneWhenSoundIsOff()
    {
        Open("Loading");
        Do("wait 2.1", "click Attack");
        Assert.Equal("UISounds", Engine.Find<UISounds>().Single().name);
        Assert.Equal(1, Printed("sound: attack"));
        Sounds.SoundEnabled = false;
        // The 0.6 s wait lets the attack come off cooldown; with sound off, the attack, the Pause
        // click and death add no sound lines beyond the first, music lines aside.
        Do("wait 0.6", "click Attack", "click Pause", "wait 0.04");
        Player.GetHit(150);
        Assert.Equal(1, Engine.log.Count(l => l.StartsWith("sound: ") && !l.StartsWith("sound: music")));
    }

    [Fact]
    public void ASoundObjectPlacedInTheSceneWakesFirstAndPlays()
    {
        Open("Loading");
        // A UISounds created by hand in the scene, with its own AudioSource, still lets PlaySound
        // print its line.
        var placed = new GameObject("Sounds").AddComponent<UISounds>();
        placed.audioSource = placed.gameObject.AddComponent<AudioSource>();
        UISounds.PlaySound("food");
        Assert.Equal(1, Printed("sound: food"));
    }
}
