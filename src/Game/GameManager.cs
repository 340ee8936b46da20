/*
 * Coordinates a round. Awake loads the saved best score and first-launch flag; Start gathers the
 * visitors, gives each a random Character loaded from Resources, and subscribes to dance, boss, ad
 * and game-over events. StartGame either runs the tutorial first or resumes the health bar and
 * brings visitors in. A finished rewarded ad pauses the game and, outside a boss fight, reshuffles
 * the characters before continuing. Game over stops all talk, writes the save and shows the
 * game-over panel.
 */
using System.Collections.Generic;
using System.Linq;
using GameResources.Scripts.Ads;
using GameResources.Scripts.Game.Pause;
using GameResources.Scripts.Game.Score;
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.GameCharacter.ScriptableObjects;
using GameResources.Scripts.Game.Save;
using GameResources.Scripts.Localization;
using GameResources.Scripts.Prize;
using GameResources.Scripts.Tutorial;
using GameResources.Scripts.Unit.Boss;
using GameResources.Scripts.Unit.Stripteaser;
using GameResources.Scripts.Unit.Visitor;
using GameResources.Scripts.UI;
using UnityEngine;
using UnityEngine.Advertisements;

namespace GameResources.Scripts.Game
{
    public class GameManager : MonoBehaviour
    {
        public PauseManager PauseManager;
        public PrizeManager PrizeManager;

        public bool NoSave;

        public BossController BossController;
        public TutorialManager TutorialManager;
        public VisitorsManager VisitorsManager;

        public AudioSource MainMusic;

        [SerializeField] private Settings _settings;

        [SerializeField] private HealthBar _healthBar;

        [SerializeField] private PlayerScore _playerScore;

        [SerializeField] private GameObject _gameOverPanel;

        /// <summary>
        /// Overwritten in Awake, and again in Start with the list from VisitorsManager.
        /// </summary>
        [SerializeField] private List<Visitor> _visitors;

        public UnityAds Ad;

        private List<Character> _characters;
        /// <summary>
        /// Points at the same list as _characters once InitCharactersAsVisitors runs, so each
        /// removal shrinks _characters too.
        /// </summary>
        private List<Character> _unusedCharacters;

        private GameSave _gameSave;
        /// <summary>
        /// Current quote type per visitor id. Start seeds every visitor with None, and
        /// UpdateCurrentQuote overwrites or adds entries.
        /// </summary>
        private Dictionary<int, QuoteType> _gameCurrentQuotesTypes;

        private bool _isFirstLaunch;
        public bool IsFirstLaunch => _isFirstLaunch;
        private bool _visitorsHasNoSkins;
        private bool _tutorialShowed;

        private bool _bossTime;

        private void Awake()
        {
            // Localization and the save are loaded in Awake, before any Start in the scene runs,
            // so the saved best score reaches PlayerScore ahead of its own Start.
            _gameCurrentQuotesTypes = new Dictionary<int, QuoteType>();
            _gameSave = new GameSave();
            _visitors = new List<Visitor>();
            LocalizationManager.Instance.LoadLocalization();
            LoadGame();
        }

        private void Start()
        {
            // Visitors must be fetched before quotes are seeded and characters assigned, since
            // both steps loop over _visitors.
            GetAllVisitors();

            InitCurrentVisitorsQuotes();

            LoadAllGameCharacters();

            // The static events outlive the scene, so OnDestroy removes these two handlers.
            VisitorsManager.StripDanceInterrupterFound += OnStripDanceInterrupterFoundDefined;

            StripteaserController.DanceStartedEvent += OnStripDanceStarted;

            BossController.BossAppearedEvent += OnBossAppeared;
            BossController.BossDeadEvent += OnBossDisappeared;

            Ad.RewardedAdEvent += HandleRewardedAdEvent;
            _healthBar.GameOverEvent += GameOverEventHandler;

            InitCharactersAsVisitors();

            Application.targetFrameRate = 60;
        }

        private void OnDestroy()
        {
            VisitorsManager.StripDanceInterrupterFound -= OnStripDanceInterrupterFoundDefined;
            StripteaserController.DanceStartedEvent -= OnStripDanceStarted;
        }

        private void OnBossAppeared()
        {
            _bossTime = true;
        }

        private void OnBossDisappeared()
        {
            _bossTime = false;
        }

        public void StartGame()
        {
            // No boss fights at a start; one that the menu's reset removed never died.
            _bossTime = false;
            // When the tutorial ends, OnTutorialEnd sets _tutorialShowed and calls StartGame
            // again, which then takes the else branch.
            if (_isFirstLaunch && !_tutorialShowed)
            {
                _healthBar.Pause();
                TutorialManager.TutorialEndEvent += OnTutorialEnd;
                TutorialManager.RunTutorial(_visitors);
            }
            else
            {
                if (_healthBar.IsPaused())
                {
                    _healthBar.UnPause();
                }
                VisitorsManager.VisitorsAppear(false, true);
            }
        }

        public void RefreshCharacters()
        {
            LoadAllGameCharacters();
            InitCharactersAsVisitors();
        }
        public void DeleteCurrentCharacters()
        {
            foreach (var visitor in _visitors)
            {
                visitor.DeleteCurrentSkin();
            }
            _visitorsHasNoSkins = true;
        }
        public void CheckVisitorsSkins()
        {
            if (_visitorsHasNoSkins)
            {
                RefreshCharacters();
            }
        }
        private void LoadGame()
        {
            // Defaults to true so that a missing, unreadable or skipped save counts as a first
            // launch; a file written by GameSave always stores false.
            _isFirstLaunch = true;
            if (!NoSave)
            {
                var save = _gameSave.LoadGame();
                if (save != null)
                {
                    _playerScore.SetBestScore(save.Score);
                    _isFirstLaunch = save.IsFirstLaunch;
                }
            }
        }

        private void LoadAllGameCharacters()
        {
            _characters = Resources.LoadAll<Character>("Characters").ToList();
        }

        private void GetAllVisitors()
        {
            _visitors = VisitorsManager.GetVisitors();
        }

        private void InitCurrentVisitorsQuotes()
        {
            foreach (var visitor in _visitors)
            {
                _gameCurrentQuotesTypes[visitor.VisitorId] = QuoteType.None;
            }
        }

        private void InitCharactersAsVisitors()
        {
            // No copy is made: this aliases _characters, and RefreshCharacters reloads the assets
            // before calling this again.
            _unusedCharacters = _characters;
            foreach (var visitor in _visitors)
            {
                // When there are more visitors than characters, the remaining visitors keep their
                // current Character.
                if (_unusedCharacters.Count == 0) break;
                // A pick without repetition: with 4 characters the index is 0 to 3, the pick is
                // removed, and the next visitor draws from the remaining 3.
                var characterInd = Random.Range(0, _unusedCharacters.Count);
                visitor.Character = _unusedCharacters[characterInd];
                visitor.PlayDrinkAnimation();
                _unusedCharacters.RemoveAt(characterInd);
            }
            _visitorsHasNoSkins = false;
        }

        private void GameOverEventHandler()
        {
            StopTalking();
            // Saving here writes the current best score and a first-launch flag of false.
            _gameSave.SaveGame();
            _gameOverPanel.SetActive(true);
        }

        private void StopTalking()
        {
            foreach (var visitor in _visitors)
            {
                visitor.StopTalking();
            }
        }
        public bool HasNegativeQuote()
        {
            // Returns true as soon as any visitor's current quote type is Negative, and false for
            // an empty dictionary.
            foreach (KeyValuePair<int, QuoteType> quote in _gameCurrentQuotesTypes)
            {
                if (quote.Value == QuoteType.Negative)
                {
                    return true;
                }
            }

            return false;
        }
        public void UpdateCurrentQuote(int visitorId, QuoteType quoteType)
        {
            _gameCurrentQuotesTypes[visitorId] = quoteType;
        }
        public Settings GetSettings()
        {
            return _settings;
        }

        public void FirstLaunch(bool isFirstLaunch)
        {
            // The comparison only skips an assignment that would not change the value.
            if (!_isFirstLaunch.Equals(isFirstLaunch))
            {
                _isFirstLaunch = isFirstLaunch;
            }
        }

        public void HandleRewardedAdEvent(ShowResult result)
        {
            // Skipped needs no handling here, since UnityAds raises this event only for the
            // rewarded placement.
            if (result == ShowResult.Finished)
            {
                // PauseGame sets Time.timeScale to 0, yet the coroutine still proceeds because
                // WaitForEndOfFrame is not scaled by time.
                PauseManager.PauseGame();
                StartCoroutine(MakeReadyContinues());
            }
            else if(result == ShowResult.Failed)
            {
                StopTalking();
            }
        }

        private System.Collections.IEnumerator MakeReadyContinues()
        {
            // During a boss fight the current characters stay, and only the health bar and music
            // resume.
            if (!_bossTime)
            {
                DeleteCurrentCharacters();
                // The skin removal and the new assignment happen on separate frames.
                yield return new WaitForEndOfFrame();
                RefreshCharacters();
                StartGame();
            }
            _healthBar.ContinueGameAfterAd();
            MainMusic.Play();
        }

        private void OnTutorialEnd()
        {
            _tutorialShowed = true;
            StartGame();
        }

        /// <summary>
        /// When found is true, a prize is handed out and nothing else changes. When it is false,
        /// the effects of OnStripDanceStarted are undone: the health bar and music resume and talks
        /// restart at once.
        /// </summary>
        private void OnStripDanceInterrupterFoundDefined(bool found)
        {
            if (found)
            {
                PrizeManager.GivePrize();
            }
            else
            {
                _healthBar.UnPause();
                MainMusic.Play();
                VisitorsManager.StartTalksImmediate();
            }
        }

        private void OnStripDanceStarted()
        {
            MainMusic.Stop();
            _healthBar.Pause();
        }

    }
}
