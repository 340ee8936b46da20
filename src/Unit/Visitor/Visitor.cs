/*
 * Runs one seated visitor. Awake finds the game manager, hero and tap by tag and listens for the
 * hero's strikes. StartActivity, when CanStart allows, makes the visitor clickable and starts a
 * loop of drinking and timed quotes. Each quote shown is reported to the game manager by VisitorId
 * and cleared after SayTime unless a hit is under way. A strike carrying this visitor's id plays
 * the hit animation and waits for the hero's finish event, which scores the tap as positive,
 * negative or empty according to the quote still shown. _visitorState ties the loop, the Spine
 * completion handler and the hit together.
 */
using System.Collections;
using GameResources.Scripts.Audio;
using GameResources.Scripts.Game;
using GameResources.Scripts.GameCharacter.ScriptableObjects;
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.Unit.Player;
using GameResources.Scripts.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace GameResources.Scripts.Unit.Visitor
{
    public class Visitor : MonoBehaviour
    {
        public delegate void GetHit(int id);

        public event GetHit GetHitEvent;

        public HitInfo HitInfo;
        public ParticleSystem Particle;
        public ScoreNumberShowManager ScoreNumberShowManager;
        public Image ButtonImage;
        public ExplosionEffectManager ExplosionEffectManager;
        public RandomAudioPlayer ExplosionAudio;

        [Space, Header("Text Areas")] public GameObject PositiveArea;
        public GameObject NegativeArea;

        [Space, Header("Text Areas")] public Animator Appearance;

        [Space, Header("Boss Time Effects")] public ParticleSystem AppearParticle;
        public ParticleSystem DisappearParticle;
        public AudioSource AppearSound;
        public AudioSource DisappearSound;

        [Space, Header("Animation")] public SkeletonGraphic SkeletonGraphic;

        [Header("Character")]
        [SerializeField] private Character _character;

        private SpriteRenderer _posSpriteRenderer;
        private SpriteRenderer _negSpriteRenderer;
        private GameManager _gameManager;
        private Settings _settings;
        private Tap _tap;
        private Quote _currentQuote;

        /// <summary>
        /// Drinking, Saying or GettingHit: Run waits while the state is GettingHit, and OnComplete
        /// keeps the tell loop going only while it is Saying.
        /// </summary>
        [SerializeField] private VisitorState _visitorState;

        private Coroutine _talkCoroutine;
        private Hero _hero;

        /// <summary>
        /// Gates StartActivity. VisitorsManager sets it, and leaves it false when visitors return
        /// after the dance.
        /// </summary>
        [HideInInspector] public bool CanStart = true;
        /// <summary>
        /// Must match the id Hero passes to SimpleHit; every visitor hears every strike and reacts
        /// only to its own id.
        /// </summary>
        public int VisitorId = 1;

        private string _drink = "drink";
        private string _getHit = "hit";
        private string _tell = "tell";

        public Character Character
        {
            get { return _character; }
            set
            {
                _character = value;
                _character.Localize();
                // OnComplete is hooked only to a skeleton created here.
                if (SkeletonGraphic == null)
                {
                    SkeletonGraphic = SkeletonGraphic.AddSkeletonGraphicComponent(gameObject, _character.SkeletonDataAsset);
                    SkeletonGraphic.AnimationState.Complete += OnComplete;
                }
            }
        }

        private void Awake()
        {
            _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
            _hero = GameObject.FindWithTag("Player").GetComponent<Hero>();
            _hero.SimpleHit += OnHeroHit;
            _settings = _gameManager.GetSettings();
            _tap = GameObject.FindWithTag("Tap").GetComponent<Tap>();
            _posSpriteRenderer = PositiveArea.GetComponentInChildren<SpriteRenderer>();
            _negSpriteRenderer = NegativeArea.GetComponentInChildren<SpriteRenderer>();

            // Visitors start unclickable; StartActivity or VisitorsManager makes them clickable.
            SetAsNonInteractable();
        }

        public void Appear()
        {
            if (AppearSound != null)
            {
                AppearSound.Play();
            }

            if (AppearParticle != null)
            {
                AppearParticle.Play();
            }

            Appearance.SetBool("Appear", true);
        }

        public void Disappear()
        {
            SetAsNonInteractable();
            StopTalking();
            if (DisappearParticle != null)
            {
                DisappearParticle.Play();
            }

            if (DisappearSound != null)
            {
                DisappearSound.Play();
            }

            Appearance.SetBool("Disappear", true);
        }

        public void StartActivity()
        {
            if (CanStart)
            {
                SetAsInteractable();
                PlayDrinkAnimation();
                _talkCoroutine = StartCoroutine(Run());
            }
        }

        private IEnumerator Run()
        {
            while (true)
            {
                // The float overload of Random.Range includes both ends: a minimum of 2 and a
                // maximum of 5 give a pause of 2 to 5 seconds.
                yield return new WaitForSeconds(Random.Range(_settings.MinTimeForWaiting, _settings.MaxTimeForWaiting));
                // A strike in progress pauses the loop. The state leaves GettingHit when the hit
                // animation completes and OnComplete returns the visitor to drinking.
                while (_visitorState == VisitorState.GettingHit)
                {
                    yield return new WaitForSeconds(0.3f);
                }

                Quote quote;
                // When the game manager reports no negative quote, a negative one is forced;
                // otherwise a quote of any type may come.
                if (_gameManager.HasNegativeQuote())
                {
                    quote = _character.GetRandomQuote();
                }
                else
                {
                    quote = _character.GetQuoteOfType(QuoteType.Negative);
                }

                PlayTellAnimation();
                SayQuote(quote);
                // The game manager holds one quote type per visitor id, and None is sent whenever
                // the quote goes away.
                SendQuoteTypeToGameManager(quote.QuoteType);

                yield return new WaitForSeconds(_settings.SayTime);
                // If the visitor was hit while speaking, the quote is left for OnHeroHitFinished to
                // score and clear.
                if (_visitorState != VisitorState.GettingHit)
                {
                    _currentQuote = null;
                    SendQuoteTypeToGameManager(QuoteType.None);
                    PlayTellAnimation(false);
                    DisableTextAreas();
                }
            }
        }

        public void SetAsNonInteractable()
        {
            ButtonImage.raycastTarget = false;
        }

        public void SetAsInteractable()
        {
            ButtonImage.raycastTarget = true;
        }

        /// <summary>
        /// Stopping the coroutine leaves _visitorState as it was. The quote goes with its text
        /// area, so a later hit scores as an empty tap.
        /// </summary>
        public void StopTalking()
        {
            // Null before the first StartActivity; in that case only the quote is cleared.
            if (_talkCoroutine != null)
            {
                StopCoroutine(_talkCoroutine);
            }

            _currentQuote = null;
            SendQuoteTypeToGameManager(QuoteType.None);
            DisableTextAreas();
        }

        public void DeleteCurrentSkin()
        {
            DestroySkeletonGraphic();
        }

        private void SendQuoteTypeToGameManager(QuoteType quoteType)
        {
            _gameManager.UpdateCurrentQuote(VisitorId, quoteType);
        }

        private void SayQuote(Quote quote)
        {
            _currentQuote = quote;
            // Any type other than Negative uses the positive area.
            if (quote.QuoteType == QuoteType.Negative)
            {
                _negSpriteRenderer.sprite = quote.Sprite;
                NegativeArea.SetActive(true);
            }
            else
            {
                _posSpriteRenderer.sprite = quote.Sprite;
                PositiveArea.SetActive(true);
            }
        }

        /// <summary>
        /// Nothing here schedules removal, and the quote is not reported to the game manager. It
        /// stays until a scored hit, StopTalking, or the end of a Run cycle (if the loop is
        /// running) clears it.
        /// </summary>
        public void SayQuoteUntilTap(QuoteType quoteType)
        {
            var quote = _character.GetQuoteOfType(quoteType);
            SayQuote(quote);
        }

        public void DisableTextAreas()
        {
            NegativeArea.SetActive(false);
            PositiveArea.SetActive(false);
        }

        public void PlayDrinkAnimation()
        {
            SkeletonGraphic.AnimationState.SetAnimation(0, _drink, true);
            _visitorState = VisitorState.Drinking;
        }

        private void PlayTellAnimation(bool play = true)
        {
            if (play)
            {
                _visitorState = VisitorState.Saying;
                SkeletonGraphic.AnimationState.SetAnimation(0, _tell, true);
            }
            else
            {
                PlayDrinkAnimation();
            }
        }

        public void PlayHitAnimation()
        {
            _visitorState = VisitorState.GettingHit;
            // Not looping, so its single completion sends the visitor back to drinking through
            // OnComplete.
            SkeletonGraphic.AnimationState.SetAnimation(0, _getHit, false);
        }

        private void OnHeroHit(int hitId)
        {
            if (hitId == VisitorId)
            {
                PlayHitAnimation();
                // The game manager is told None at once, while _currentQuote is kept for scoring
                // when the hit finishes.
                SendQuoteTypeToGameManager(QuoteType.None);
                // Subscribed for each hit and removed in OnHeroHitFinished, so the handler runs
                // once for this strike.
                _hero.HitFinishedEvent += OnHeroHitFinished;
                if (ExplosionEffectManager != null)
                {
                    ExplosionEffectManager.Play();
                }

                if (ExplosionAudio != null)
                {
                    ExplosionAudio.PlayRandomAudio();
                }
            }
        }

        private void OnHeroHitFinished()
        {
            _hero.HitFinishedEvent -= OnHeroHitFinished;
            
            PlayParticles();
            // Raised before scoring, so VisitorsManager checks the dance interrupter first.
            if (GetHitEvent != null)
            {
                GetHitEvent(VisitorId);
            }
            if (_currentQuote != null)
            {
                DisableTextAreas();
                // Positive scores as positive; every other non-null type scores as negative.
                if (_currentQuote.QuoteType == QuoteType.Positive)
                {
                    ScoreNumberShowManager.ShowPosNum();
                    _tap.PositiveTap();
                }
                else
                {
                    ScoreNumberShowManager.ShowNegNum();
                    _tap.NegativeTap();
                }
                _currentQuote = null;
            }
            else
            {
                ScoreNumberShowManager.ShowEmptyNum();
                _tap.EmptyTap();
            }
        }

        private void PlayParticles()
        {
            if (Particle != null)
            {
                Particle.Play();
            }
        }

        private void OnComplete(Spine.TrackEntry trackEntry)
        {
            // The looping tell completes at each loop; it goes on while its quote is shown.
            if (_visitorState == VisitorState.Saying && _currentQuote != null)
            {
                return;
            }
            // Other completions, such as the one-shot hit or a tell whose quote is gone, return
            // the visitor to drinking.
            PlayDrinkAnimation();
        }

        private void DestroySkeletonGraphic()
        {
            var skeletonGraphic = GetComponent<SkeletonGraphic>();
            // Unity destroys the component at the end of the frame. After that the field compares
            // equal to null, so the next Character assignment builds a fresh skeleton.
            Destroy(skeletonGraphic);
        }
    }
}
