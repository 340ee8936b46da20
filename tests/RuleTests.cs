/*
 * Drives the game's rules through a GameScene built fresh in each test and disposed by its using
 * block. Tests fetch scene objects with Get and Find, move time forward with Wait or through
 * clicks, and read state through the statically imported Anger, Score and Text. Most tests start
 * from Returning, whose best score reads 50. Tests that start with no argument or with "not a
 * save" see a first launch instead. The one test that changes SceneHost's screen size puts the
 * 1920 by 1080 size back in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using GameResources.Scripts.Ads;
using GameResources.Scripts.Game;
using GameResources.Scripts.Game.Save;
using GameResources.Scripts.Game.Score;
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.Localization;
using GameResources.Scripts.UI;
using GameResources.Scripts.UI.ScoreUi;
using GameResources.Scripts.Unit.Boss;
using GameResources.Scripts.Unit.Stripteaser;
using GameResources.Scripts.Unit.Visitor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.GameScene;

namespace Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on, through the scene's own objects.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void HealthBar_DrainsEachIntervalMoreOverTimeAndStandsStillWhilePaused()
        {
            using var game = new GameScene(Returning);
            var bar = Get<HealthBar>();
            // The bar holds still until UnPause. The three half-second steps remove 0.02, 0.02 and
            // then 0.021, so the drain grows as time passes.
            bar.UnPause();
            game.Wait(0.5);
            Assert.Equal(0.98, Anger, 4);
            game.Wait(0.5);
            Assert.Equal(0.96, Anger, 4);
            game.Wait(0.5);
            Assert.Equal(0.939, Anger, 4);
            bar.Pause();
            game.Wait(2);
            Assert.Equal(0.939, Anger, 4);
        }

        [Fact]
        public void HealthBar_EndsTheGameOnceAndClampsAddedHealth()
        {
            using var game = new GameScene(Returning);
            var bar = Get<HealthBar>();
            var gameOvers = 0;
            bar.GameOverEvent += () => gameOvers++;
            // Health is already full, so adding 50 leaves Anger at 1. The TakeLife(30) below also
            // leaves it at 1 while the bar is paused.
            bar.AddHealth(50);
            Assert.Equal(1f, Anger);
            bar.TakeLife(30);
            Assert.Equal(1f, Anger);
            bar.UnPause();
            // Three hits of 60 take the bar well below zero. The game-over event must still fire
            // only once, and waiting afterwards must not fire it again.
            bar.TakeLife(60);
            bar.TakeLife(60);
            bar.TakeLife(60);
            Assert.Equal(1, gameOvers);
            game.Wait(2);
            Assert.Equal(1, gameOvers);
            Assert.Equal(0f, Anger);
        }

        [Fact]
        public void HealthBar_ResetRestoresTheDrainAndContinueAfterAdHalvesIt()
        {
            using var game = new GameScene(Returning);
            var bar = Get<HealthBar>();
            bar.UnPause();
            // Tripling the drain makes one half-second step cost 0.06 instead of 0.02. After
            // Restore refills the bar, the tripled rate is still in force.
            bar.MultiplyReduceValue(3);
            game.Wait(0.5);
            Assert.Equal(0.94, Anger, 4);
            bar.Restore();
            Assert.Equal(1f, Anger);
            game.Wait(0.5);
            Assert.Equal(0.94, Anger, 4);
            game.Wait(0.25);
            // By this point a quarter second at the tripled rate has taken 0.94 down to 0.91.
            // After the continue, the next quarter second ends at 0.9695, so the drain has
            // changed. Reset later brings back the starting 0.02 per half second.
            bar.ContinueGameAfterAd();
            game.Wait(0.25);
            Assert.Equal(0.9695, Anger, 4);
            bar.TakeLife(100);
            bar.Reset();
            game.Wait(0.5);
            Assert.Equal(0.98, Anger, 4);
        }

        [Fact]
        public void Tap_EachKindScoresAndMovesTheBarItsOwnWay()
        {
            using var game = new GameScene(Returning);
            var tap = Get<Tap>();
            // PositiveTap leaves Score at 0 and lowers Anger to 0.95. EmptyTap adds 10 and raises
            // Anger by 0.02. NegativeTap adds 100 and puts Anger at 1. The taps build on each
            // other, so the order matters.
            tap.PositiveTap();
            Assert.Equal((0, 0.95f), (Score, Anger));
            tap.EmptyTap();
            Assert.Equal((10, 0.97f), (Score, Anger));
            tap.NegativeTap();
            Assert.Equal((110, 1f), (Score, Anger));
        }

        [Fact]
        public void PlayerScore_BestOnlyRisesButSetBestScoreTakesTheValueGiven()
        {
            using var game = new GameScene(Returning);
            var score = Get<PlayerScore>();
            Assert.Equal(50, score.GetBestScore());
            score.AddScore(100);
            // The best score keeps its 100 after SetScore lowers the current score to 30.
            // SetBestScore then overwrites it downward with no check.
            score.SetScore(30);
            Assert.Equal(100, score.GetBestScore());
            score.SetBestScore(10);
            Assert.Equal(10, score.GetBestScore());
        }

        [Fact]
        public void GameSave_RoundTripsAndAMissingOrCorruptFileGivesNoSave()
        {
            using (var game = new GameScene())
            {
                Assert.True(Get<GameManager>().IsFirstLaunch);
                Assert.Null(new GameSave().LoadGame());
                Get<PlayerScore>().AddScore(70);
                // A fresh GameSave instance reads back what another instance wrote, so the save
                // lives in game.SaveFile. The save reports a score of 70 and a first launch of
                // false.
                new GameSave().SaveGame();
                var save = new GameSave().LoadGame();
                Assert.Equal((70, false), (save.Score, save.IsFirstLaunch));
                // Truncated JSON must make LoadGame return null rather than a partial save.
                System.IO.File.WriteAllText(game.SaveFile, "{\"Score\":");
                Assert.Null(new GameSave().LoadGame());
            }
            // A save file with unreadable content starts the game as a first launch with a best
            // score of 0.
            using (new GameScene("not a save"))
            {
                Assert.True(Get<GameManager>().IsFirstLaunch);
                Assert.Equal(0, Get<PlayerScore>().GetBestScore());
            }
        }

        [Fact]
        public void Localization_FallsBackToEnglishAndUnknownKeysGiveNothing()
        {
            // The German culture ends up as English here. Unknown keys give an empty string for
            // text and null for sprites and splash screens.
            using var game = new GameScene(culture: "de-DE");
            var localization = LocalizationManager.Instance;
            Assert.Equal(SystemLanguage.English, localization.CurrentLanguage);
            Assert.Equal("Play", localization.GetLocalizedText("play"));
            Assert.Equal("", localization.GetLocalizedText("no such key"));
            Assert.Null(localization.GetLocalizedSprite("no such key"));
            Assert.Null(localization.GetLocalizedSplashScreen("no such key"));
            var quotes = localization.GetLocalizedQuotes("Biker").Select(q => q.QuoteType);
            // The Biker quotes must keep this order, two negative and then two positive. An
            // unknown character gives an empty collection, not null.
            Assert.Equal(new[] {QuoteType.Negative, QuoteType.Negative, QuoteType.Positive, QuoteType.Positive}, quotes);
            Assert.Empty(localization.GetLocalizedQuotes("Nobody"));
        }

        [Fact]
        public void Splash_ANarrowScreenShowsThe4And3SpriteOrKeepsTheDefault()
        {
            // A 1024 by 768 screen is 4:3, narrower than the default 1920 by 1080 (16:9).
            SceneHost.Configure(new[] {"-screen-width", "1024", "-screen-height", "768"});
            try
            {
                using var game = new GameScene();
                var image = Find("Canvas/Splash/SplashImage").GetComponent<Image>();
                Assert.Same(Resources.Load<Sprite>("Localization/SplashScreens/English/logo_4x3"), image.sprite);
                // The splash shows the 4:3 logo for about 2 seconds, then the warning for about 2
                // more. After that the menu panel is active.
                game.Wait(2);
                Assert.Same(Resources.Load<Sprite>("Localization/SplashScreens/English/warning"), image.sprite);
                game.Wait(2.1);
                Assert.True(Find("Canvas/MenuPanel").activeSelf);
            }
            finally
            {
                SceneHost.Configure(new[] {"-screen-width", "1920", "-screen-height", "1080"});
            }
        }

        [Fact]
        public void Boss_TheFirstDueInListOrderComesAndNoSecondWhileItLives()
        {
            using var game = new GameScene(Returning);
            var boss = Get<BossController>();
            // Adding 1600 points makes the Bouncer due. The model must use the Bouncer's
            // SkeletonModel from the Bosses list.
            Get<PlayerScore>().AddScore(1600);
            var model = boss.BossModel;
            Assert.Same(boss.Bosses.Single(b => b.Name == "Bouncer").SkeletonModel, model.skeletonDataAsset);
            // Adding more points while the boss lives must neither swap the model nor add a second
            // SkeletonGraphic.
            Get<PlayerScore>().AddScore(100);
            Assert.Same(model, boss.BossModel);
            Assert.Single(boss.gameObject.GetComponents<SkeletonGraphic>());
        }

        [Fact]
        public void Boss_DiesAfterItsHitsComesNoMoreAndResetBringsItBack()
        {
            using var game = new GameScene(Returning);
            var boss = Get<BossController>();
            game.Play();
            game.DefeatBoss();
            // One second after the defeat, the boss's SkeletonGraphic is gone.
            game.Wait(1);
            Assert.Empty(boss.gameObject.GetComponents<SkeletonGraphic>());
            Get<PlayerScore>().AddScore(10);
            Assert.Empty(boss.gameObject.GetComponents<SkeletonGraphic>());
            // The defeated Bouncer does not come back. Adding 1000 more points brings the Wrestler
            // instead.
            Get<PlayerScore>().AddScore(1000);
            Assert.Same(boss.Bosses.Single(b => b.Name == "Wrestler").SkeletonModel, boss.BossModel.skeletonDataAsset);
            // After Reset, 10 points are enough to bring the Bouncer back. The current score is
            // already past its threshold.
            boss.Reset();
            game.Wait(0.1);
            Get<PlayerScore>().AddScore(10);
            Assert.Same(boss.Bosses.Single(b => b.Name == "Bouncer").SkeletonModel, boss.BossModel.skeletonDataAsset);
        }

        [Fact]
        public void Boss_AFightThatTheMenuEndedLeavesTheNextContinueOutsideIt()
        {
            using var game = new GameScene(Returning);
            game.Play();
            // A boss fight started and then left through the menu must not carry over into the
            // continue after the ad. The test has no Assert: it passes when this sequence of
            // clicks and waits runs through WaitForQuote.
            game.HitGrumblers(500);
            game.Wait(40);
            game.Click("Menu");
            game.Click("Play");
            game.Wait(40);
            game.Click("Ad");
            game.Wait(1);
            game.Click("UnPause");
            game.WaitForQuote();
        }

        [Fact]
        public void Ads_RewardedResultsChangePanelsAndTheSkippableOneChangesNothing()
        {
            using var game = new GameScene(Returning);
            var ads = Get<UnityAds>();
            var results = new List<ShowResult>();
            ads.RewardedAdEvent += results.Add;
            Find("Canvas/GameOverPanel").SetActive(true);
            // The skippable ad is only logged. It raises no rewarded event and leaves the
            // game-over panel open.
            ads.ShowSkippableAd();
            Assert.Contains("Ad shown: skippablevideo", game.Log);
            Assert.Empty(results);
            Assert.True(Find("Canvas/GameOverPanel").activeSelf);
            foreach (var result in new[] {ShowResult.Skipped, ShowResult.Failed})
            {
                // The private ad type is set through reflection before each result, so the
                // callback treats the result as a rewarded ad.
                typeof(UnityAds).GetField("_currentAdType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ads, "rewardedVideo");
                // Both Skipped and Failed raise the rewarded event. Only Failed opens the
                // ad-failed panel.
                ads.AdCallbackHandler(result);
                Assert.Equal(result == ShowResult.Failed, Find("Canvas/AdFailedPanel").activeSelf);
            }
            Assert.Equal(new[] {ShowResult.Skipped, ShowResult.Failed}, results);
            Assert.True(Find("Canvas/GameOverPanel").activeSelf);
            // This time the ad type is not set again. A third callback raises nothing, so the
            // count stays at 2.
            ads.AdCallbackHandler(ShowResult.Failed);
            Assert.Equal(2, results.Count);
        }

        [Fact]
        public void Ads_TheSkippableAdIsRolledHalfTheTime()
        {
            using var game = new GameScene(Returning);
            for (var roll = 0; roll < 200; roll++)
            {
                Get<UnityAds>().RollForSkippableAd();
            }
            var shown = game.Log.Split('\n').Count(l => l.StartsWith("Ad shown: skippablevideo"));
            // With 200 rolls at one half, the expected count is 100 with a standard deviation of
            // about 7.07. The range of 80 to 120 allows about 2.8 deviations either way.
            Assert.InRange(shown, 80, 120);
        }

        [Fact]
        public void ScoreLabel_NoRecordOnAFirstLaunchAndOneCelebrationUntilReset()
        {
            using (var game = new GameScene())
            {
                game.Play();
                game.Wait(0.1);
                Get<PlayerScore>().AddScore(100);
                // A first launch has no best score to beat, so the label shows a plain score with
                // no record text.
                Assert.Equal("Score: 100", Text("Canvas/GamePanel/GameScore"));
            }
            using (var game = new GameScene(Returning))
            {
                var celebration = Find("Canvas/GamePanel/GameScore/CelebrationSound").GetComponent<AudioSource>();
                game.Play();
                game.Wait(0.1);
                // From the Returning best of 50, a score of 100 is a new record, and the
                // celebration sound starts.
                Get<PlayerScore>().AddScore(100);
                Assert.True(celebration.isPlaying);
                game.Wait(2.1);
                Get<PlayerScore>().AddScore(100);
                // A second record within the same round updates the label but does not play the
                // sound again.
                Assert.Equal("New record: 200", Text("Canvas/GamePanel/GameScore"));
                Assert.False(celebration.isPlaying);
                // Resetting the shower clears the label to 0 and allows the celebration to play
                // once more on the next record.
                Get<GameCurrentScoreShower>().Reset();
                Assert.Equal("Score: 0", Text("Canvas/GamePanel/GameScore"));
                Get<PlayerScore>().AddScore(100);
                Assert.True(celebration.isPlaying);
            }
        }

        [Fact]
        public void Dance_OnlyTheFirstHitAfterItIsJudgedAndAMissResumesTheGame()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.DefeatBoss();
            game.Wait(6.7);
            // The log line starts with the number of the visitor who interrupts the dance.
            var interrupter = int.Parse(game.Log.Split('\n').Single(l => l.EndsWith(" visitor has interrupted dance")).Split(' ')[0]);
            // The chosen visitor is always a different one: for example, 4 becomes Visitor1 and 2
            // becomes Visitor3. Hitting the wrong visitor counts as a miss, which unpauses the bar
            // and restarts the game music.
            game.Click("Visitor" + (interrupter % 4 + 1));
            game.Wait(1.2);
            Assert.False(Get<HealthBar>().IsPaused());
            Assert.True(Find("Audio/GameMusic").GetComponent<AudioSource>().isPlaying);
            // Only the first hit after the dance is judged. Hitting the real interrupter now opens
            // no prize panel.
            game.Click("Visitor" + interrupter);
            game.Wait(1.2);
            Assert.False(Find("Canvas/PrizePanel").activeSelf);
            game.WaitForQuote();
        }

        [Fact]
        public void Hero_AttacksOneVisitorAtATime()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.Wait(0.6);
            game.Click("Visitor1");
            // The second click comes while the first attack is still under way. Only Visitor1 gets
            // a score popup.
            game.Click("Visitor4");
            game.Wait(1.2);
            Assert.NotNull(Find("Canvas/Bar/VisitorsPanel/Visitor1/ScorePopups").GetComponentInChildren<Text>());
            Assert.Null(Find("Canvas/Bar/VisitorsPanel/Visitor4/ScorePopups").GetComponentInChildren<Text>());
        }

        [Fact]
        public void StaticEvents_KeepNoHandlerOfAnUnloadedScene()
        {
            using var game = new GameScene(Returning);
            // Loading the main scene a second time replaces the objects of the first load.
            SceneHost.Load(MainScene.Build);
            var handlers = new[] {typeof(StripteaserController), typeof(VisitorsManager)}
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                .SelectMany(f => (f.GetValue(null) as System.Delegate)?.GetInvocationList() ?? new System.Delegate[0]).ToList();
            Assert.Equal(4, handlers.Count);
            // The cast to UnityEngine.Object uses Unity's equality, where a destroyed object
            // compares equal to null. Each of the 4 handlers must therefore belong to a live
            // object from the new scene.
            Assert.All(handlers, h => Assert.True((Object) h.Target != null));
        }

        [Fact]
        public void Characters_VisitorsBeyondTheCharactersKeepTheirOwn()
        {
            using var game = new GameScene(Returning);
            var first = Visitor(1);
            // The clone is added as a fifth visitor, beyond the characters that RefreshCharacters
            // hands out.
            var extra = Object.Instantiate(first.gameObject, first.transform.parent).GetComponent<Visitor>();
            Get<VisitorsManager>().GetVisitors().Add(extra);
            var kept = extra.Character;
            Get<GameManager>().RefreshCharacters();
            // The four scene visitors receive four distinct character names. The extra visitor
            // keeps the very same Character object it had before the refresh.
            Assert.Equal(4, Enumerable.Range(1, 4).Select(i => Visitor(i).Character.Name).Distinct().Count());
            Assert.Same(kept, extra.Character);
        }
    }
}
