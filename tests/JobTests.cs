using System.IO;
using System.Linq;
using GameResources.Scripts.Ads;
using GameResources.Scripts.Game;
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.UI;
using GameResources.Scripts.Tutorial;
using GameResources.Scripts.Unit.Boss;
using GameResources.Scripts.Unit.Player;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.GameScene;

namespace Tests
{
    /// <summary>
    /// One test a job of shared/JOBS.md, played through the example's scene.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Find calls First on each path segment, so a renamed or missing object throws instead of
        /// reading as silent audio.
        /// </summary>
        private static bool Playing(string path) => Find(path).GetComponent<AudioSource>().isPlaying;

        [Fact]
        public void SplashShowsEachStepThenOpensTheMenu()
        {
            // The scene opens on the logo sprite. Assert.Same needs the very instance that
            // Resources.Load returns, not just an equal sprite.
            using var game = new GameScene();
            var image = Find("Canvas/Splash/SplashImage").GetComponent<Image>();
            Assert.Same(Resources.Load<Sprite>("Localization/SplashScreens/English/logo"), image.sprite);
            // Two seconds in, the splash has moved on to its warning step but the menu is still
            // hidden. At 4.1 s, the same delay that Play waits, the menu is up and the splash is
            // gone.
            game.Wait(2);
            Assert.Same(Resources.Load<Sprite>("Localization/SplashScreens/English/warning"), image.sprite);
            Assert.False(Find("Canvas/MenuPanel").activeSelf);
            game.Wait(2.1);
            Assert.True(Find("Canvas/MenuPanel").activeSelf);
            Assert.False(Find("Canvas/Splash").activeSelf);
        }

        [Fact]
        public void RussianSystemLanguageLocalizesTextsAndSprites()
        {
            // The culture becomes CurrentUICulture before the scene loads, so the Russian splash
            // sprite is already showing on the first frame.
            using var game = new GameScene(culture: "ru-RU");
            Assert.Same(Resources.Load<Sprite>("Localization/SplashScreens/Russian/logo"), Find("Canvas/Splash/SplashImage").GetComponent<Image>().sprite);
            game.Wait(4.1);
            Assert.Equal("Играть", Text("Canvas/MenuPanel/Play"));
            Assert.Equal("Лучший счёт: 0", Text("Canvas/MenuPanel/BestScore"));
            Assert.Same(Resources.Load<Sprite>("Localization/Sprites/UiSprites/Russian/title"), Find("Canvas/MenuPanel/Title").GetComponent<SpriteRenderer>().sprite);
            Assert.Same(Resources.Load<Sprite>("Localization/Sprites/Hero/Russian/mamaev"), Get<Hero>().Bubble.sprite);
            // Every quote of the first visitor has to come from the Russian set, which is
            // recognised by the "ru_" prefix on its sprite name.
            Assert.All(Visitor(1).Character._quotes, q => Assert.StartsWith("ru_", q.Sprite.name));
        }

        [Fact]
        public void SaveGivesBestScoreAndIsWrittenAtGameOver()
        {
            // The Returning save holds best score 50 and loads as not a first launch.
            using var game = new GameScene(Returning);
            Assert.False(Get<GameManager>().IsFirstLaunch);
            game.Play();
            game.HitGrumblers(100);
            // Forty seconds without hits is the span EmptyBarEndsTheGame uses to reach game over.
            // The file then holds 100 in place of the earlier 50.
            game.Wait(40);
            Assert.Equal("{\"Score\":100,\"IsFirstLaunch\":false}", File.ReadAllText(game.SaveFile));
        }

        [Fact]
        public void VisitorsGetDistinctCharactersAndNewOnesAfterTheMenu()
        {
            using var game = new GameScene(Returning);
            var visitors = Enumerable.Range(1, 4).Select(Visitor).ToList();
            Assert.Equal(4, visitors.Select(v => v.Character.Name).Distinct().Count());
            // Each visitor's Spine skeleton has to draw from the skeleton data of the character it
            // was given.
            Assert.All(visitors, v => Assert.Same(v.Character.SkeletonDataAsset, v.SkeletonGraphic.skeletonDataAsset));
            var skeleton = visitors[0].SkeletonGraphic;
            game.Play();
            game.Wait(40);
            game.Click("Menu");
            game.Wait(0.1);
            // The == null form uses Unity's Object equality, which is true for a destroyed
            // component, so this shows that leaving for the menu destroyed the old skeleton.
            Assert.True(skeleton == null);
            game.Click("Play");
            // After Play the four visitors again hold four distinct characters, and the check
            // below reads the component that is on each visitor now.
            Assert.Equal(4, visitors.Select(v => v.Character.Name).Distinct().Count());
            Assert.All(visitors, v => Assert.Same(v.Character.SkeletonDataAsset, v.GetComponent<SkeletonGraphic>().skeletonDataAsset));
        }

        [Fact]
        public void PlayBringsTheVisitorsAndStartsTheBar()
        {
            using var game = new GameScene(Returning);
            // Ten seconds in the menu leaves the bar full, and a visitor can't be clicked yet.
            // SceneHost.Click is called directly here because it returns false on a miss, whereas
            // game.Click would fail the test.
            game.Wait(10);
            Assert.Equal(1f, Anger);
            Assert.False(SceneHost.Click("Visitor1"));
            game.Click("Play");
            // By 0.6 s after Play the visitors are in place and take clicks. Once the first
            // grumble appears, the bar has started to drop.
            game.Wait(0.6);
            Assert.True(SceneHost.Click("Visitor1"));
            game.WaitForQuote();
            Assert.True(Anger < 1);
        }

        [Fact]
        public void TutorialLeadsThroughBothStepsWithoutScoring()
        {
            // With no save this is a first launch, so the tutorial panel opens as soon as Play is
            // clicked.
            using var game = new GameScene();
            game.Play();
            Assert.True(Find("Canvas/TutorialPanel").activeSelf);
            Assert.Equal(2, game.WaitForQuote());
            // Each of the other ids is tried in turn. Any of them taking a hit fails the test, so
            // only visitor 2 can be struck in the first step.
            Assert.DoesNotContain(new[] {1, 3, 4}, id => SceneHost.Click("Visitor" + id));
            game.Click("Visitor2");
            game.Wait(1.2);
            // In the second step visitor 3 speaks positively and the visitor just hit takes no
            // more clicks. Striking visitor 1 then ends the tutorial.
            Assert.Equal(3, game.WaitForQuote("PositiveArea"));
            Assert.False(SceneHost.Click("Visitor2"));
            game.Click("Visitor1");
            game.Wait(0.9);
            Assert.False(Find("Canvas/TutorialPanel").activeSelf);
            Assert.False(TutorialManager.TutorialRunning);
            // Tutorial hits neither score nor drain the bar.
            Assert.Equal(0, Score);
            Assert.Equal(1f, Anger);
        }

        [Fact]
        public void VisitorsTalkForSayTimeAndTheFirstQuoteIsNegative()
        {
            using var game = new GameScene(Returning);
            game.Play();
            // Frames are stepped one at a time until any visitor shows a quote of either kind.
            // Unlike WaitForQuote, this loop has no frame limit.
            while (!Enumerable.Range(1, 4).Any(i => Says(i, "NegativeArea") || Says(i, "PositiveArea")))
            {
                SceneHost.Frame();
            }
            Assert.Contains(Enumerable.Range(1, 4), i => Says(i, "NegativeArea"));
            var id = game.WaitForQuote();
            var visitor = Visitor(id);
            // While a visitor is grumbling its Spine track plays "tell". 1.85 s later the quote is
            // over and it has gone back to "drink".
            Assert.Equal("tell", visitor.SkeletonGraphic.AnimationState.GetCurrent(0).Animation.Name);
            game.Wait(1.85);
            Assert.False(visitor.NegativeArea.activeSelf);
            Assert.Equal("drink", visitor.SkeletonGraphic.AnimationState.GetCurrent(0).Animation.Name);
        }

        [Fact]
        public void HittingAGrumblerScoresAndTheHeroComesBack()
        {
            using var game = new GameScene(Returning);
            game.Play();
            var id = game.WaitForQuote();
            game.Click("Visitor" + id);
            // 0.1 s after the click the attacking hero is showing. At 0.8 s the hit has landed,
            // giving the +100 popup and the explosion. At 1.3 s the attacker is hidden again.
            game.Wait(0.1);
            Assert.True(Find("Canvas/Bar/Hero/Attacker").activeSelf);
            game.Wait(0.7);
            Assert.Equal(100, Score);
            Assert.Equal("+100", Text("Canvas/Bar/VisitorsPanel/Visitor" + id + "/ScorePopups/ScorePopup"));
            Assert.Contains("Explosion", Find("Canvas/Bar/VisitorsPanel/Visitor" + id + "/Explosion/Blast").GetComponent<Animator>().Playing);
            game.Wait(0.5);
            Assert.False(Find("Canvas/Bar/Hero/Attacker").activeSelf);
        }

        [Fact]
        public void EmptyBarEndsTheGame()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.Wait(40);
            // After forty seconds without hits the bar is empty and the game is over. No visitor
            // still shows a quote, and the save has been written.
            Assert.Equal(0f, Anger);
            Assert.True(Find("Canvas/GameOverPanel").activeSelf);
            Assert.True(Playing("Audio/GameOverMusic"));
            Assert.All(Enumerable.Range(1, 4), i => Assert.False(Visitor(i).NegativeArea.activeSelf || Visitor(i).PositiveArea.activeSelf));
            Assert.True(File.Exists(game.SaveFile));
        }

        [Fact]
        public void ANewRecordSwitchesTheLabelAndCelebrates()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.Wait(0.1);
            // The game score starts at 0 even though the save holds 50.
            Assert.Equal("Score: 0", Text("Canvas/GamePanel/GameScore"));
            game.HitGrumblers(100);
            // 100 beats the saved best of 50, so the in-game label turns into the record form, the
            // menu's best score follows, and the celebration sound plays.
            Assert.Equal("New record: 100", Text("Canvas/GamePanel/GameScore"));
            Assert.Equal("Best score: 100", Text("Canvas/MenuPanel/BestScore"));
            Assert.True(Playing("Canvas/GamePanel/GameScore/CelebrationSound"));
        }

        [Fact]
        public void TheBossComesAtItsScoreAndDiesAfterItsHits()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.HitGrumblers(500);
            // Reaching 500 shows the boss message and sets the Disappear flag on visitor 1. Two
            // and a half seconds later the message is gone and the boss plays "fight".
            Assert.True(Find("Canvas/BossMessage").activeSelf);
            Assert.True(Visitor(1).Appearance.GetBool("Disappear"));
            var boss = Find("Canvas/Bar/Boss").GetComponent<SkeletonGraphic>();
            game.Wait(2.5);
            Assert.False(Find("Canvas/BossMessage").activeSelf);
            Assert.Equal("fight", boss.AnimationState.GetCurrent(0).Animation.Name);
            var attacker = Get<Hero>().AttackController;
            // The hero's attack skeleton is mirrored on the second of the three hits only. Each
            // flip is read 0.1 s after the click, and the extra 1.1 s makes up the 1.2 s pause
            // used between hits.
            foreach (var flipped in new[] {false, true, false})
            {
                game.Click("BossButton");
                game.Wait(0.1);
                Assert.Equal(flipped, attacker.SkeletonGraphic.Skeleton.FlipX);
                game.Wait(1.1);
            }
            // The exact 800 pins the total of the grumbler hits and the three boss hits. One
            // second after "die" the boss object is destroyed and its button is switched off.
            Assert.Equal(800, Score);
            Assert.Equal("die", boss.AnimationState.GetCurrent(0).Animation.Name);
            game.Wait(1);
            Assert.True(boss == null);
            Assert.False(Get<BossController>().BossButton.interactable);
        }

        [Fact]
        public void AfterTheBossTheDanceIsInterruptedAndTheInterrupterGivesThePrize()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.DefeatBoss();
            // One second after the boss falls the dance has started: its music plays and the game
            // music has stopped.
            game.Wait(1);
            Assert.True(Playing("Canvas/Bar/Stripteaser/StripMusic"));
            Assert.False(Playing("Audio/GameMusic"));
            var anger = Anger;
            // The bar does not drain during the dance.
            game.Wait(3.6);
            Assert.Equal(anger, Anger);
            var bubble = Find("Canvas/Bar/Stripteaser/DanceBubble").GetComponent<Image>();
            Assert.True(bubble.enabled);
            // The interrupter is found in the log. Each line is split on the phrase, Single
            // demands exactly one such line, and the part before the phrase is the visitor's id.
            var interrupter = game.Log.Split('\n').Select(l => l.Split(" visitor has interrupted dance")).Single(p => p.Length == 2)[0];
            // The dance bubble shows one of the interrupter's negative quotes.
            Assert.Contains(bubble.sprite, Visitor(int.Parse(interrupter)).Character._quotes.Where(q => q.QuoteType == QuoteType.Negative).Select(q => q.Sprite));
            // Two seconds later the dance bubble is off and the hero's bubble is on. No visitor is
            // speaking, and hitting the interrupter opens the prize panel with its sound. The
            // hero's bubble goes away two seconds after that.
            game.Wait(2);
            Assert.False(bubble.enabled);
            Assert.True(Get<Hero>().Bubble.enabled);
            Assert.DoesNotContain(Enumerable.Range(1, 4), i => Says(i, "NegativeArea") || Says(i, "PositiveArea"));
            game.Click("Visitor" + interrupter);
            game.Wait(1.2);
            Assert.True(Find("Canvas/PrizePanel").activeSelf);
            Assert.True(Playing("Canvas/PrizePanel/PrizeSound"));
            game.Wait(2);
            Assert.False(Get<Hero>().Bubble.enabled);
        }

        [Fact]
        public void PauseFreezesTheBarTalkAndAnimations()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.Wait(1);
            game.Click("Pause");
            Assert.True(Find("Canvas/PauseTheme").activeSelf);
            var anger = Anger;
            // The hero's current drink track entry is kept, so its TrackTime can be compared
            // across the pause. The same goes for the bar level and which visitors are speaking.
            var drink = Find("Canvas/Bar/Hero/Sitting").GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0);
            var time = drink.TrackTime;
            var said = Enumerable.Range(1, 4).Select(i => Says(i, "NegativeArea") || Says(i, "PositiveArea")).ToList();
            game.Wait(5);
            Assert.Equal(anger, Anger);
            Assert.Equal(time, drink.TrackTime);
            Assert.Equal(said, Enumerable.Range(1, 4).Select(i => Says(i, "NegativeArea") || Says(i, "PositiveArea")));
            game.Click("UnPause");
            Assert.False(Find("Canvas/PauseTheme").activeSelf);
            // After UnPause, three seconds are enough for the bar to fall and the drink animation
            // to move on.
            game.Wait(3);
            Assert.True(Anger < anger);
            Assert.True(drink.TrackTime > time);
        }

        [Fact]
        public void TheAdContinuesTheGameOnceWithNewCharacters()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.Wait(40);
            // The Ad button is offered at the first game over.
            Assert.True(Find("Canvas/GameOverPanel/Ad").activeSelf);
            var skeleton = Visitor(1).SkeletonGraphic;
            // The click is logged as a rewarded video. The game then resumes under the pause
            // theme, with new visitor skeletons, a full bar and the game music.
            game.Click("Ad");
            Assert.Contains("Ad shown: rewardedVideo", game.Log);
            Assert.False(Find("Canvas/GameOverPanel").activeSelf);
            Assert.True(Find("Canvas/PauseTheme").activeSelf);
            game.Wait(1);
            Assert.True(skeleton == null);
            Assert.NotNull(Visitor(1).SkeletonGraphic);
            Assert.Equal(1f, Anger);
            Assert.True(Playing("Audio/GameMusic") && !Playing("Audio/GameOverMusic"));
            game.Click("UnPause");
            // The second game over no longer offers the Ad button, so the continue is granted
            // once.
            game.Wait(60);
            Assert.True(Find("Canvas/GameOverPanel").activeSelf);
            Assert.False(Find("Canvas/GameOverPanel/Ad").activeSelf);
        }

        [Fact]
        public void TheMenuButtonResetsTheGameAndPlayStartsANewOne()
        {
            using var game = new GameScene(Returning);
            game.Play();
            game.HitGrumblers(100);
            // This visitor's id is kept so that it can be hit straight after the restart.
            var grumbler = game.WaitForQuote();
            // The bar is drained by hand before Menu, so the full bar seen in the menu comes from
            // the reset rather than from a bar that was never touched.
            Get<HealthBar>().TakeLife(100);
            game.Click("Menu");
            Assert.True(Find("Canvas/MenuPanel").activeSelf);
            Assert.False(Find("Canvas/GamePanel").activeSelf);
            Assert.Equal(0, Score);
            Assert.Equal("Score: 0", Text("Canvas/GamePanel/GameScore"));
            // Leaving for the menu also clears the flag that a rewarded ad was shown.
            Assert.False(Get<UnityAds>().IsRewardedAdShowed());
            game.Wait(5);
            Assert.Equal(1f, Anger);
            game.Click("Play");
            // The click comes right after Play with no wait in between. The grumbler kept from the
            // last game is still clickable, and the hit counts.
            game.Click("Visitor" + grumbler);
            game.Wait(1.2);
            Assert.False(Get<HealthBar>().IsPaused());
            // The best score is read as the number after ": ", so the label's words are not pinned
            // here.
            Assert.Equal(100, int.Parse(Text("Canvas/MenuPanel/BestScore").Split(": ")[1]));
            Assert.Equal("Score: 10", Text("Canvas/GamePanel/GameScore"));
            game.HitGrumblers(110);
            // 110 passes the best of 100 set in the game before, so the record label comes back.
            Assert.Equal("New record: 110", Text("Canvas/GamePanel/GameScore"));
        }

        [Fact]
        public void PrivacyHandsThePolicyUrlToThePlatform()
        {
            using var game = new GameScene();
            // No save is given. 4.1 s clears the splash so that Privacy can be clicked.
            game.Wait(4.1);
            game.Click("Privacy");
            // The log is where the test sees the address that OpenURL received.
            Assert.Contains("OpenURL: http://studio.example/privacy-policy/", game.Log);
        }

        [Fact]
        public void MusicAndRandomSoundsPlay()
        {
            using var game = new GameScene(Returning);
            // Game music plays from load, before Play is clicked. By 0.8 s the hero's swallow
            // sound is playing one of its two clips.
            Assert.True(Playing("Audio/GameMusic"));
            game.Wait(0.8);
            Assert.Contains(Find("Canvas/Bar/Hero/SwallowSound").GetComponent<AudioSource>().clip.name, new[] {"swallow_1", "swallow_2"});
            Assert.True(Playing("Canvas/Bar/Hero/SwallowSound"));
            game.Play();
            game.Click("Visitor" + game.WaitForQuote());
            // 0.55 s after the hit, the whoosh and hit sounds are playing, along with an
            // "explosion_" clip somewhere under the visitors panel.
            game.Wait(0.55);
            Assert.True(Playing("Canvas/Bar/Hero/WhooshSound") && Playing("Canvas/Bar/Hero/HitSound"));
            Assert.Contains(Find("Canvas/Bar/VisitorsPanel").GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.clip.name.StartsWith("explosion_"));
            game.Wait(40);
            // At game over the game-over music replaces the game music.
            Assert.True(Playing("Audio/GameOverMusic"));
            Assert.False(Playing("Audio/GameMusic"));
        }

        [Fact]
        public void BoolChangerLetsABlinkPlayAgain()
        {
            using var game = new GameScene(Returning);
            var blink = Find("Canvas/Bar/PositiveBlink").GetComponent<Animator>();
            game.Play();
            // Two rounds show that the blink can be started again. 0.8 s after a hit the blink
            // animation plays, and 0.5 s later its "Blink" flag is false again, ready for the next
            // hit.
            for (var hit = 0; hit < 2; hit++)
            {
                game.Click("Visitor" + game.WaitForQuote());
                game.Wait(0.8);
                Assert.Contains("Blink", blink.Playing);
                game.Wait(0.5);
                Assert.False(blink.GetBool("Blink"));
            }
        }
    }
}
