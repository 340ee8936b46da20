/*
 * Creates the scene's root objects (a camera, a Canvas holding the bar and every panel, audio,
 * managers and an inactive Prefabs holder) and wires the game's components to each other. The
 * wiring uses public fields, private fields set through reflection, animator states and button
 * listeners. Build runs top to bottom, and its order matters wherever a later line reads an
 * earlier result. The score-shower array is taken only once all four showers exist. Click handlers
 * that name an object built further down, such as the hero, read it only when the click happens.
 * Make, Add, Sound, Sounds, Label and Score each create a new named child object, while Animate,
 * Skeleton and Listen only attach components to the object they are given.
 */
using System.Collections.Generic;
using System.Reflection;
using GameResources.Scripts.Ads;
using GameResources.Scripts.AnimatorBehaviors;
using GameResources.Scripts.Audio;
using GameResources.Scripts.Game;
using GameResources.Scripts.Game.Pause;
using GameResources.Scripts.Game.Score;
using GameResources.Scripts.Localization;
using GameResources.Scripts.Localization.Localizators;
using GameResources.Scripts.Prize;
using GameResources.Scripts.PrivatePolicy;
using GameResources.Scripts.Tutorial;
using GameResources.Scripts.UI;
using GameResources.Scripts.UI.ScoreUi;
using GameResources.Scripts.Unit.Boss;
using GameResources.Scripts.Unit.Player;
using GameResources.Scripts.Unit.Player.Controllers;
using GameResources.Scripts.Unit.Stripteaser;
using GameResources.Scripts.Unit.Visitor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game's one scene from its scripts, as Unity's editor would have it: the objects,
    /// tags, references, inspector values, animator states and button listeners.
    /// </summary>
    public static class MainScene
    {
        public static void Build()
        {
            Make("Localization").AddComponent<LocalizationManager>();
            // Camera.main finds a camera through the MainCamera tag, so this tag is what makes the
            // object the main camera.
            Make("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";

            var canvas = Make("Canvas");
            var bar = Make("Bar", canvas);
            var splash = Make("Splash", canvas);
            // Each panel from here on starts inactive, so it and all its children stay out of the
            // hierarchy until a click handler turns the panel on; Program.Look skips them in the
            // same way.
            var menuPanel = Make("MenuPanel", canvas, false);
            var gamePanel = Make("GamePanel", canvas, false);
            var pauseTheme = Make("PauseTheme", canvas, false);
            var tutorialPanel = Make("TutorialPanel", canvas, false);
            var gameOverPanel = Make("GameOverPanel", canvas, false);
            var adFailedPanel = Make("AdFailedPanel", canvas, false);
            var adBlackPanel = Make("AdBlackPanel", canvas, false);
            var prizePanel = Make("PrizePanel", canvas, false);
            // Prefabs is an inactive root, so templates placed under it, such as the score popup,
            // stay inactive in the hierarchy and only serve as references.
            var prefabs = Make("Prefabs", null, false);

            var audioManager = Make("Audio").AddComponent<AudioManager>();
            // Both music sources get looping 60-second clips: 60 × 44100 = 2,646,000 mono samples
            // each.
            audioManager.GameMusic = Sound("GameMusic", audioManager.gameObject, 60, true);
            audioManager.GameOverMusic = Sound("GameOverMusic", audioManager.gameObject, 60, true);

            var managers = Make("Managers");
            var gameManager = Add<GameManager>("GameManager", managers);
            gameManager.gameObject.tag = "GameManager";
            var playerScore = Add<PlayerScore>("PlayerScore", managers);
            var healthBar = Add<HealthBar>("HealthBar", managers);
            healthBar.MaxHealth = 100;
            healthBar.ReduceValue = 2;
            healthBar.ReduceValueIncrease = 0.1f;
            healthBar.IncreaseEverySeconds = 1;
            healthBar.Interval = 0.5f;
            healthBar.PauseHealthBarOnStart = true;
            // The anger bar's SimpleHealthBar sits on GamePanel, so it is only shown while that
            // panel is active, even though the HealthBar driving it lives under Managers.
            healthBar.SimpleHealthBar = Add<SimpleHealthBar>("AngerBar", gamePanel);
            audioManager.HealthBar = healthBar;
            var tap = Add<Tap>("Tap", managers);
            tap.gameObject.tag = "Tap";
            // These two private fields are set by name through Set, so renaming either field in
            // Tap makes Build throw.
            Set(tap, "_healthReduceValueDivider", 1.2f);
            Set(tap, "_healthReduceValueMultiplier", 1.2f);
            tap.PlayerScore = playerScore;
            tap.HealthBar = healthBar;
            var scoreManager = Add<ScoreManager>("ScoreManager", managers);
            scoreManager.PlayerScore = playerScore;
            var unityAds = Add<UnityAds>("UnityAds", managers);
            var pauseManager = Add<PauseManager>("PauseManager", managers);
            var tutorial = Add<TutorialManager>("TutorialManager", managers);

            // The bar: background, visitors, hero, boss and dancer.
            var background = Make("Background", bar);
            // The shake animator's changer acts on entering its state, unlike the blink animators,
            // which keep the default of acting on exit; the boss is later handed this same
            // animator.
            tap.BackgroundShakeAnimator = Animate(background, "Shake", 0.3f, null, AnimEntry.OnEnter);
            tap.PositiveAnimator = Animate(Make("PositiveBlink", bar), "Blink", 0.3f);
            tap.NegativeAnimator = Animate(Make("NegativeBlink", bar), "Blink", 0.3f);

            // Starts as null because the visitor click handlers built in the loop capture the
            // variable, not its value; it is assigned after the loop, before any click can run.
            Hero hero = null;
            var visitorsPanel = Make("VisitorsPanel", bar);
            var visitorsManager = visitorsPanel.AddComponent<VisitorsManager>();
            visitorsManager.VisitorsPanel = visitorsPanel;
            // One popup template serves every visitor's and the boss's ScoreNumberShowManager,
            // which all point at this same object.
            var popup = Add<ScoreNumAnimationController>("ScorePopup", prefabs);
            popup.Text = popup.gameObject.AddComponent<Text>();
            popup.Animator = popup.gameObject.AddComponent<Animator>();
            // The popup's Show state lasts 0.8 and raises the Clear event.
            popup.Animator.AddState("Show", 0.8f, "Clear");
            for (var id = 1; id <= 4; id++)
            {
                // The four visitors stand 400 apart: ids 1 to 4 give x = 360, 760, 1160 and 1560.
                var x = 360 + 400 * (id - 1);
                var visitor = Add<Visitor>("Visitor" + id, visitorsPanel, x, 500);
                visitor.VisitorId = id;
                visitor.ButtonImage = visitor.gameObject.AddComponent<Image>();
                // Each hit point sits at its visitor's x and 80 below it (420 against 500).
                visitor.HitInfo = Add<HitInfo>("HitPoint", visitor.gameObject, x, 420);
                // Only ids 3 and 4 (x 1160 and 1560) are right of the hero's x of 960, so only
                // their hit points are flipped.
                visitor.HitInfo.FlipRight = x > 960;
                visitor.PositiveArea = Make("PositiveArea", visitor.gameObject);
                Add<SpriteRenderer>("Quote", visitor.PositiveArea);
                visitor.NegativeArea = Make("NegativeArea", visitor.gameObject);
                Add<SpriteRenderer>("Quote", visitor.NegativeArea);
                // A visitor stays gone from its Disappear state until it appears again.
                visitor.Appearance = visitor.gameObject.AddComponent<Animator>();
                // Appear lasts 0.5 and raises StartActivity. It resets its own bool on exit and
                // resets the Disappear bool on entry, so appearing again clears an earlier
                // disappearance.
                visitor.Appearance.AddState("Appear", 0.5f, "StartActivity", Changer("Appear"), Changer("Disappear", AnimEntry.OnEnter));
                visitor.Appearance.AddState("Disappear", 0.5f);
                visitor.ScoreNumberShowManager = Add<ScoreNumberShowManager>("ScorePopups", visitor.gameObject);
                // Every visitor shares the one popup template under Prefabs.
                visitor.ScoreNumberShowManager.NumAnimation = popup.gameObject;
                visitor.ExplosionEffectManager = Add<ExplosionEffectManager>("Explosion", visitor.gameObject);
                // Blast starts inactive while its Explosion animator is attached to it.
                var blast = Make("Blast", visitor.ExplosionEffectManager.gameObject, false);
                blast.AddComponent<SpriteRenderer>();
                visitor.ExplosionEffectManager.ExplosionAnimator = Animate(blast, "Explosion", 0.5f);
                // The player gets two clips of 22050 samples, 0.5 s each at 44.1 kHz.
                visitor.ExplosionAudio = Sounds("ExplosionSound", visitor.gameObject, "explosion_1", "explosion_2");
                // visitor is declared inside the loop body, so each lambda holds its own visitor
                // and sends its own id (1 to 4), not the last one.
                Listen(visitor.gameObject, () => hero.GoToHit(visitor.VisitorId));
            }

            // The hero stands at x 960, the value the visitor hit points are flipped against.
            hero = Add<Hero>("Hero", bar, 960, 200);
            hero.gameObject.tag = "Player";
            hero.BubbleShowTime = 3;
            hero.Bubble = Add<SpriteRenderer>("Bubble", hero.gameObject);
            // The speech bubble starts disabled.
            hero.Bubble.enabled = false;
            hero.VisitorsManager = visitorsManager;
            // The hero and the visitors manager refer to each other, so both sides are set.
            visitorsManager.Hero = hero;
            hero.SitController = Add<SitController>("Sitting", hero.gameObject, 960, 200);
            hero.SitController.SkeletonGraphic = Skeleton<SkeletonGraphic>(hero.SitController.gameObject, "HeroSit");
            hero.SitController.Drink = "drink";
            hero.SitController.Hit1 = "Hit 1";
            hero.SitController.Hit2 = "Hit 2";
            hero.SitController.Hit3 = "Hit 3";
            hero.SitController.SwallowAudioPlayer = Sounds("SwallowSound", hero.gameObject, "swallow_1", "swallow_2");
            hero.SitController.BurpAudioPlayer = Sounds("BurpSound", hero.gameObject, "burp_1", "burp_2");
            hero.AttackController = Add<AttackController>("Attacker", hero.gameObject, 960, 200);
            // Only the sitting controller starts active; the attacker is inactive, and the two
            // load different skeleton data (HeroSit and HeroAttack).
            hero.AttackController.gameObject.SetActive(false);
            hero.AttackController.SkeletonGraphic = Skeleton<SkeletonGraphic>(hero.AttackController.gameObject, "HeroAttack");
            hero.AttackController.Hit = "hit";
            hero.AttackController.Run = "run";
            hero.AttackController.Speed = 4;
            hero.AttackController.HitAudio = Sounds("HitSound", hero.gameObject, "punch_1", "punch_2", "punch_3");
            hero.AttackController.WhooshAudio = Sounds("WhooshSound", hero.gameObject, "whoosh_1", "whoosh_2");

            var boss = Add<BossController>("Boss", bar, 960, 600);
            hero.BossController = boss;
            visitorsManager.BossController = boss;
            boss.Hero = hero;
            boss.HealthBar = healthBar;
            boss.Tap = tap;
            boss.PlayerScore = playerScore;
            // The boss button lives on GamePanel and starts not interactable; Program.Look lists
            // it as "button (not tappable)" until interactable is turned on.
            boss.BossButton = Listen(Make("BossButton", gamePanel), () => hero.GoToHitBoss());
            boss.BossButton.interactable = false;
            // The two boss hit points sit left (820) and right (1100) of the boss's x of 960, and
            // only the right one is flipped.
            boss.LeftSideHitInfo = Add<HitInfo>("BossLeft", boss.gameObject, 820, 560);
            boss.RightSideHitInfo = Add<HitInfo>("BossRight", boss.gameObject, 1100, 560);
            boss.RightSideHitInfo.FlipRight = true;
            boss.ScoreNumberShowManager = Add<ScoreNumberShowManager>("ScorePopups", boss.gameObject);
            boss.ScoreNumberShowManager.NumAnimation = popup.gameObject;
            boss.DamageCausedBlinkAnimator = Animate(Make("DamageBlink", bar), "Blink", 0.3f);
            // The boss reuses Tap's background shake animator rather than getting one of its own.
            boss.BackgroundShakeAnimator = tap.BackgroundShakeAnimator;
            boss.DeadEffectAnimator = Animate(Make("BossDeath", boss.gameObject), "Explosion", 0.5f);
            boss.TakeDamageAudioPlayer = Sounds("BossPainSound", boss.gameObject, "pain_1", "pain_2");
            boss.DeathAudioPlayer = Sounds("BossDeathSound", boss.gameObject, "death_1");
            boss.HitAudioPlayer = Sounds("BossHitSound", boss.gameObject, "boss_punch_1", "boss_punch_2");
            boss.AppearAudio = Sound("BossAppearSound", boss.gameObject);
            boss.LandingAudio = Sound("BossLandingSound", boss.gameObject);
            boss.TakeDamageAudio = Sound("BossGroanSound", boss.gameObject);
            boss.DieAudio = Sound("BossDieSound", boss.gameObject);
            boss.WhooshAudio = Sound("BossWhooshSound", boss.gameObject);
            // BossMessage hangs directly under Canvas, outside every panel, and starts inactive.
            boss.Message = Add<BossMessage>("BossMessage", canvas);
            boss.Message.gameObject.SetActive(false);
            // Its BossTime state lasts 2 and raises End.
            boss.Message.Animator = Animate(boss.Message.gameObject, "BossTime", 2, "End");
            Label("Text", boss.Message.gameObject, "boss_coming");

            var stripteaser = Add<StripteaserController>("Stripteaser", bar, 960, 700);
            stripteaser.BossController = boss;
            stripteaser.VisitorsManager = visitorsManager;
            stripteaser.BackgroundAnimator = Animate(Make("Stage", stripteaser.gameObject), "Appear", 0.5f);
            // The dancer's skeleton goes on a child Dancer object, and the girl animator goes on
            // that same child, found through the skeleton's gameObject.
            stripteaser.SkeletonGraphic = Skeleton<SkeletonGraphic>(Make("Dancer", stripteaser.gameObject), "Dancer");
            stripteaser.GirlAnimator = Animate(stripteaser.SkeletonGraphic.gameObject, "Appear", 0.5f);
            stripteaser.DanceAnimation = "dance";
            stripteaser.BubblePlaceholder = Add<Image>("DanceBubble", stripteaser.gameObject);
            // The dance bubble image starts disabled.
            stripteaser.BubblePlaceholder.enabled = false;
            stripteaser.StripMusic = Sound("StripMusic", stripteaser.gameObject, 60, true);

            // The screens.
            var splashScreen = splash.AddComponent<DravezaSplash>();
            splashScreen.SplashImage = Add<Image>("SplashImage", splash);
            // The splash gets a reference to the still-inactive menu panel.
            splashScreen.MenuPanel = menuPanel;
            splashScreen.SplashScreens = new List<SplashScreen>
            {
                new SplashScreen {DefKey = "logo", KeyFor4And3Screen = "logo_4x3", Duration = 2},
                new SplashScreen {DefKey = "warning", KeyFor4And3Screen = "", Duration = 2}
            };

            // The title's sprite comes from LocalizedSprite under the key title.
            Add<SpriteRenderer>("Title", menuPanel).gameObject.AddComponent<LocalizedSprite>().Key = "title";
            // Play hides the menu, shows the game panel, then calls CheckVisitorsSkins before
            // StartGame.
            Listen(Label("Play", menuPanel, "play").gameObject, () =>
            {
                menuPanel.SetActive(false);
                gamePanel.SetActive(true);
                gameManager.CheckVisitorsSkins();
                gameManager.StartGame();
            });
            // The privacy label doubles as a button that calls the PrivatePolicy on its own
            // object.
            var privacy = Label("Privacy", menuPanel, "privacy").gameObject.AddComponent<PrivatePolicy>();
            Listen(privacy.gameObject, privacy.OpenPrivatePolicyUrl);
            // The list begins with the menu's best-score shower; the game, game-over current and
            // game-over best showers are added below.
            var scoreShowers = new List<ScoreShower> {Score<BestScoreShower>("BestScore", menuPanel, "best_score")};

            // Only the in-game score gets a record key, and so a GameScoreInfoLocalizator.
            var gameScore = Score<GameCurrentScoreShower>("GameScore", gamePanel, "score", "record");
            gameScore.GameManager = gameManager;
            gameScore.CelebrationAnimator = Animate(gameScore.gameObject, "celebrate", 1);
            // The celebration clip is 2 s long, 88200 samples.
            gameScore.CelebrationAudio = Sound("CelebrationSound", gameScore.gameObject, 2);
            scoreShowers.Add(gameScore);
            pauseManager.PauseTheme = pauseTheme;
            Label("Text", pauseTheme, "paused");
            // Pause starts visible and UnPause starts inactive; both sit on GamePanel.
            pauseManager.PauseButton = Listen(Make("Pause", gamePanel), pauseManager.PauseGame).gameObject;
            pauseManager.UnPauseButton = Listen(Make("UnPause", gamePanel, false), pauseManager.UnPauseGame).gameObject;

            tutorial.Tap = tap;
            tutorial.TutorialPanel = tutorialPanel;
            Label("Text", tutorialPanel, "tutorial");
            // The tutorial hand uses SkeletonAnimation where the other skeletons use
            // SkeletonGraphic; Skeleton accepts either because both derive from SkeletonPlayer.
            tutorial.TutorialHandSkeletonGraphic = Skeleton<SkeletonAnimation>(Make("TutorialHand", tutorialPanel), "TutorialHand");
            tutorial.Step1 = "tap_grumbler";
            tutorial.Step2 = "tap_silent";

            var gameOver = gameOverPanel.AddComponent<GameOverManager>();
            gameOver.UnityAds = unityAds;
            Label("Text", gameOverPanel, "game_over");
            scoreShowers.Add(Score<CurrentScoreShower>("Score", gameOverPanel, "score"));
            scoreShowers.Add(Score<BestScoreShower>("BestScore", gameOverPanel, "best_score"));
            // ToArray copies the list at this point, so a shower added to the list afterwards
            // would never reach ScoreManager.
            scoreManager.ScoreShowers = scoreShowers.ToArray();
            // The continue button asks UnityAds for a non-skippable ad, then stops the game-over
            // music.
            gameOver.AdButton = Listen(Label("Ad", gameOverPanel, "continue").gameObject, () =>
            {
                unityAds.ShowNonSkippableAd(false);
                audioManager.StopGameOverMusic();
            }).gameObject;
            // Menu clears the run: score to 0, health bar reset and paused, boss and game score
            // reset, and the rewarded-ad flag cleared. It then deletes the characters, rolls for a
            // skippable ad, switches the music back and turns the panels off until only the menu
            // shows.
            Listen(Label("Menu", gameOverPanel, "menu").gameObject, () =>
            {
                playerScore.SetScore(0);
                healthBar.Reset();
                healthBar.Pause();
                boss.Reset();
                gameScore.Reset();
                unityAds.SetRewardedAdShowed(false);
                gameManager.DeleteCurrentCharacters();
                unityAds.RollForSkippableAd();
                audioManager.StopGameOverMusic();
                audioManager.PlayGameMusic();
                gameOverPanel.SetActive(false);
                gamePanel.SetActive(false);
                menuPanel.SetActive(true);
            });
            // UnityAds is handed the panels it switches between: failed, black, game and game
            // over.
            unityAds.AdFailedPanel = adFailedPanel;
            Label("Text", adFailedPanel, "ad_failed");
            unityAds.AdBlackPanel = adBlackPanel;
            // The black ad panel is a bare Image.
            adBlackPanel.AddComponent<Image>();
            unityAds.GamePanel = gamePanel;
            unityAds.GameOverPanel = gameOverPanel;

            var prize = prizePanel.AddComponent<PrizeManager>();
            prize.PrizeGetSound = Sound("PrizeSound", prizePanel, 2);
            Label("Text", prizePanel, "prize");
            // Prize OK hides the prize panel, starts the game again and restarts the game music.
            Listen(Label("PrizeOK", prizePanel, "ok").gameObject, () =>
            {
                prizePanel.SetActive(false);
                gameManager.StartGame();
                audioManager.PlayGameMusic();
            });

            // GameManager is wired last because it refers to objects built all through Build.
            gameManager.PauseManager = pauseManager;
            gameManager.PrizeManager = prize;
            gameManager.BossController = boss;
            gameManager.TutorialManager = tutorial;
            gameManager.VisitorsManager = visitorsManager;
            gameManager.MainMusic = audioManager.GameMusic;
            gameManager.Ad = unityAds;
            // These four private fields are set by name through Set.
            Set(gameManager, "_settings", new Settings());
            Set(gameManager, "_healthBar", healthBar);
            Set(gameManager, "_playerScore", playerScore);
            Set(gameManager, "_gameOverPanel", gameOverPanel);
        }

        /// <summary>
        /// A null parent leaves the object a root. An inactive parent hides the child whatever its
        /// own active flag is.
        /// </summary>
        private static GameObject Make(string name, GameObject parent = null, bool active = true)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent?.transform);
            gameObject.SetActive(active);
            return gameObject;
        }

        /// <summary>
        /// The position is set after parenting and goes through transform.position, so x and y are
        /// world coordinates; they default to the origin.
        /// </summary>
        private static T Add<T>(string name, GameObject parent, float x = 0, float y = 0) where T : Component
        {
            var gameObject = Make(name, parent);
            gameObject.transform.position = new Vector3(x, y, 0);
            return gameObject.AddComponent<T>();
        }

        /// <summary>
        /// GetField with Instance and NonPublic finds a private field declared on the target's own
        /// type. A wrong name gives null, and SetValue on it throws NullReferenceException; a value
        /// of the wrong type makes SetValue throw ArgumentException.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// The changer always targets false, and it acts on exit unless told otherwise.
        /// </summary>
        private static BoolChanger Changer(string boolName, AnimEntry entry = AnimEntry.OnExit)
        {
            return new BoolChanger {BoolName = boolName, TargetValue = false, Entry = entry};
        }

        /// <summary>
        /// The animator gets one state named after the bool, with a changer for that same bool, so
        /// the state's bool is set back to false on exit by default.
        /// </summary>
        private static Animator Animate(GameObject gameObject, string boolName, float length, string animationEvent = null, AnimEntry entry = AnimEntry.OnExit)
        {
            var animator = gameObject.AddComponent<Animator>();
            animator.AddState(boolName, length, animationEvent, Changer(boolName, entry));
            return animator;
        }

        /// <summary>
        /// The sample count is seconds × 44100, truncated to int: 0.5 gives 22050 and 2 gives
        /// 88200. The clip is mono, not streamed, and named after the object.
        /// </summary>
        private static AudioSource Sound(string name, GameObject parent, float seconds = 0.5f, bool loop = false)
        {
            var source = Add<AudioSource>(name, parent);
            source.clip = AudioClip.Create(name, (int) (seconds * 44100), 1, 44100, false);
            source.loop = loop;
            return source;
        }

        /// <summary>
        /// Each named clip gets 22050 mono samples, 0.5 s at 44.1 kHz, and all clips share the one
        /// AudioSource added to the player's object.
        /// </summary>
        private static RandomAudioPlayer Sounds(string name, GameObject parent, params string[] clips)
        {
            var player = Add<RandomAudioPlayer>(name, parent);
            player.AudioSource = player.gameObject.AddComponent<AudioSource>();
            player.AudioClips = System.Array.ConvertAll(clips, c => AudioClip.Create(c, 22050, 1, 44100, false));
            return player;
        }

        /// <summary>
        /// The Text's content is left to LocalizedText through the key; nothing is written into it
        /// here.
        /// </summary>
        private static Text Label(string name, GameObject parent, string key)
        {
            var text = Add<Text>(name, parent);
            text.gameObject.AddComponent<LocalizedText>().Key = key;
            return text;
        }

        /// <summary>
        /// A score label; with a record key its localizator also gives the record caption.
        /// </summary>
        private static T Score<T>(string name, GameObject parent, string key, string recordKey = null) where T : ScoreShower
        {
            var shower = Add<T>(name, parent);
            shower.Text = shower.gameObject.AddComponent<Text>();
            ScoreInfoLocalizator localizator;
            // With no record key the plain localizator is used; otherwise the game variant gets
            // the record key, and both then get the main key through the base type.
            if (recordKey == null)
            {
                localizator = shower.gameObject.AddComponent<ScoreInfoLocalizator>();
            }
            else
            {
                var gameLocalizator = shower.gameObject.AddComponent<GameScoreInfoLocalizator>();
                gameLocalizator.RecordKey = recordKey;
                localizator = gameLocalizator;
            }
            localizator.Key = key;
            return shower;
        }

        private static T Skeleton<T>(GameObject gameObject, string skeleton) where T : SkeletonPlayer
        {
            var player = gameObject.AddComponent<T>();
            // The asset path is built from the name: "HeroSit" loads
            // Skeletons/HeroSit_SkeletonData. Resources.Load gives null when no such asset exists.
            player.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Skeletons/" + skeleton + "_SkeletonData");
            return player;
        }

        /// <summary>
        /// A button with its graphic, as a click reaches it through the event system.
        /// </summary>
        private static Button Listen(GameObject gameObject, UnityAction onClick)
        {
            // An Image is added only when absent, so a Label's Text object also gets one, and
            // Program.Look's Button case reads that Image.
            if (gameObject.GetComponent<Image>() == null)
            {
                gameObject.AddComponent<Image>();
            }
            var button = gameObject.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }
    }
}
