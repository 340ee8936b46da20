/*
 * Spawns and runs boss fights on score milestones. Awake loads every Boss asset from Resources,
 * and each score change while no boss is active picks the first unbeaten boss whose AppearScore is
 * reached. SpawnBoss adds a Spine SkeletonGraphic to this object, plays birth then a looping
 * fight, and listens to Spine events, which hurt the health bar, and to hero hits, which count
 * down to the die animation. When that animation completes, the boss is recorded as dead, its
 * model is removed and BossDeadEvent fires; Reset clears the dead list so every boss can return.
 */
using System.Collections.Generic;
using System.Linq;
using GameResources.Scripts.Audio;
using GameResources.Scripts.Game;
using GameResources.Scripts.Game.Score;
using GameResources.Scripts.UI;
using GameResources.Scripts.Unit.Player;
using GameResources.Scripts.Unit.Visitor;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace GameResources.Scripts.Unit.Boss
{
    public class BossController : MonoBehaviour
    {
        public Hero Hero;
        
        public HealthBar HealthBar;

        [Header("Boss Model")]
        public SkeletonGraphic BossModel;
        public Tap Tap;
        public PlayerScore PlayerScore;
        public Button BossButton;
        [Header("Hit Infos")]
        public HitInfo LeftSideHitInfo;
        public HitInfo RightSideHitInfo;

        public ScoreNumberShowManager ScoreNumberShowManager;

        [Header("Effects")]
        public Animator DamageCausedBlinkAnimator;
        public Animator BackgroundShakeAnimator;
        public Animator DeadEffectAnimator;
        public ParticleSystem AppearParticle;
        public ParticleSystem LandingParticle;
        public ParticleSystem HeroHitParticle;
        public ParticleSystem BossHitParticle;
        [Space]
        public RandomAudioPlayer TakeDamageAudioPlayer;
        public RandomAudioPlayer DeathAudioPlayer;
        public RandomAudioPlayer HitAudioPlayer;
        [Space]
        public AudioSource AppearAudio;
        public AudioSource LandingAudio;
        public AudioSource TakeDamageAudio;
        public AudioSource DieAudio;
        public AudioSource WhooshAudio;
        public BossMessage Message;
        /// <summary>
        /// Filled in Awake from the Resources folder Bosses, replacing any list assigned in the
        /// Inspector.
        /// </summary>
        public List<Boss> Bosses;
        private Boss _currentBoss;
        /// <summary>
        /// Names of bosses already beaten; BossOnThisScore skips these until Reset.
        /// </summary>
        private List<string> _deadBosses;
        /// <summary>
        /// Hero hits on the current boss, compared with its HitCountToDie and zeroed by ResetBoss.
        /// </summary>
        private int _heroHitCount;

        /// <summary>
        /// These names must match animations and events in each boss's Spine data.
        /// </summary>
        private const string BirthAnimation = "birth";
        private const string DieAnimation = "die";
        private const string FightAnimation = "fight";
        private const string TakeDamageAnimation = "take_damage";
        private const string HitEvent = "hit";


        void Awake()
        {
            _deadBosses = new List<string>();
            LoadAllBosses();
        }

        void Start()
        {
            PlayerScore.CurrentScoreChangedEvent += CurrentScoreChangedEventHandler;
        }

        private void LoadAllBosses()
        {
            Bosses = Resources.LoadAll<Boss>("Bosses").ToList();
        }

        private void CurrentScoreChangedEventHandler(int score)
        {
            // Only one boss at a time: while one is active, score changes are ignored.
            if (_currentBoss == null)
            {
                var boss = BossOnThisScore(score);
                if (boss != null)
                {
                    _currentBoss = boss;
                    SpawnBoss(_currentBoss);
                    Message.SendMessage();
                }
            }
        }

        private Boss BossOnThisScore(int score)
        {
            // Returns the first match in list order, not the closest threshold: with bosses at 100
            // and 300 and a score of 320, the 100 boss comes first if unbeaten, and the 300 boss
            // can appear on the next score change after it dies.
            foreach (var boss in Bosses)
            {
                if (score >= boss.AppearScore && !_deadBosses.Contains(boss.Name))
                {
                    return boss;
                }
            }
            return null;
        }


        private void SpawnBoss(Boss boss)
        {
            // BuildBossModel must come first, since every call after it uses the new BossModel.
            BuildBossModel(boss);
            PlayAppearEffects();
            OnBossAppearedEvent();
            PlayBirthAnimation();
            MakeBossButtonInteractable(true);

            BossModel.AnimationState.Complete += OnBirthAnimationComplete;
            BossModel.AnimationState.Event += SpineEventHandler;
            // Hero hits count only from here until the boss dies or is reset.
            Hero.SimpleHit += OnHeroHit;
        }

        private void BuildBossModel(Boss boss)
        {
            // Adds a new SkeletonGraphic component to this object from the boss's skeleton data;
            // DestroyCurrentBossModel removes it again.
            BossModel = SkeletonGraphic.AddSkeletonGraphicComponent (gameObject, boss.SkeletonModel);
        }

        private void SpineEventHandler(TrackEntry trackEntry, Spine.Event e)
        {
            // Dispatches on event names keyed in the boss animations; any name not listed is
            // ignored.
            switch (e.Data.Name)
            {
                case (HitEvent):
                    HitSpineEventHandler();
                    break;
                case ("s_hit"):
                    HitSoundSpineEventHandler();
                    break;
                case ("s_landing"):
                    LandingSpineEventHandler();
                    break;
                case ("s_pain"):
                    TakeDamageSpineEventHandler();
                    break;
                case ("s_die"):
                    DieSoundSpineEventHandler();
                    break;
                case ("s_whoosh"):
                    WhooshSoundSpineEventHandler();
                    break;
            }
        }

        private void HitSpineEventHandler()
        {
            if (BossHitParticle != null)
            {
                BossHitParticle.Play();
            }
            // Unlike the particle, both animators are used without a null check, so they must be
            // assigned.
            BackgroundShakeAnimator.SetBool("Shake" , true);
            DamageCausedBlinkAnimator.SetBool("Blink" , true);
            // Damage reaches the bar only while it is neither paused nor over, because TakeLife
            // ignores it otherwise.
            HealthBar.TakeLife(_currentBoss.Damage);
        }

        private void HitSoundSpineEventHandler()
        {
            if (HitAudioPlayer != null)
            {
                HitAudioPlayer.PlayRandomAudio();
            }
        }

        private void LandingSpineEventHandler()
        {
            if (LandingParticle != null)
            {
                LandingParticle.Play();
            }
            if (LandingAudio != null)
            {
                LandingAudio.Play();
            }
        }

        private void TakeDamageSpineEventHandler()
        {
            if (TakeDamageAudio != null)
            {
                TakeDamageAudio.Play();
            }
        }
        private void DieSoundSpineEventHandler()
        {
            if (DieAudio != null)
            {
                DieAudio.Play();
            }
        }
        private void WhooshSoundSpineEventHandler()
        {
            if (WhooshAudio != null)
            {
                WhooshAudio.Play();
            }
        }

        private void PlayAppearEffects()
        {
            if (AppearAudio != null)
            {
                AppearAudio.Play();
            }
            if (AppearParticle != null)
            {
                AppearParticle.Play();
            }
        }

        private void PlayDeadEffects()
        {
            if (DeathAudioPlayer != null)
            {
                DeathAudioPlayer.PlayRandomAudio();
            }
            if (DeadEffectAnimator != null)
            {
                DeadEffectAnimator.SetBool("Explosion" , true);    
            }
        }

        private void Die(TrackEntry trackEntry)
        {
            // Complete fires for other animations and tracks too, so only the die animation ends
            // the boss.
            if (trackEntry.Animation.Name != DieAnimation)
            {
                return;
            }
            BossModel.AnimationState.Event -= SpineEventHandler;
            BossModel.AnimationState.Complete -= Die;
            // The name is stored before ResetBoss clears _currentBoss.
            _deadBosses.Add(_currentBoss.Name);
            ResetBoss();
            BossDeadEventExecute();
        }

        private void MakeBossButtonInteractable(bool interactable)
        {
            BossButton.interactable = interactable;
        }

        private void OnHeroHit(int id)
        {
            // Example: with HitCountToDie 3, hits 1 and 2 play take-damage and hit 3 plays die; a
            // value of 0 or 1 kills on the first hit.
            _heroHitCount++;
            Tap.NegativeTap();
            ScoreNumberShowManager.ShowNegNum();
            if (HeroHitParticle != null)
            {
                HeroHitParticle.Play();
            }
            TakeDamageAudioPlayer.PlayRandomAudio();
            if (_heroHitCount >= _currentBoss.HitCountToDie)
            {
                PlayDieAnimation();
                // Unsubscribing here stops further hits from counting while the die animation
                // plays.
                Hero.SimpleHit -= OnHeroHit;
                MakeBossButtonInteractable(false);
                PlayDeadEffects();
            }
            else
            {
                PlayTakeDamageAnimation();
            }
        }

        private void OnBossAppearedEvent()
        {
            if (BossAppearedEvent != null)
            {
                BossAppearedEvent();
            }
        }

        private void BossDeadEventExecute()
        {
            if (BossDeadEvent != null)
            {
                BossDeadEvent();
            }
        }

        private void PlayBirthAnimation()
        {
            BossModel.AnimationState.SetAnimation (0, BirthAnimation, false);
        }

        private void OnBirthAnimationComplete(TrackEntry trackEntry)
        {
            // The first completion after spawn is the birth, since nothing else is playing;
            // removing the handler keeps each loop of the fight animation from restarting it.
            PlayFightAnimation();
            BossModel.AnimationState.Complete -= OnBirthAnimationComplete;
        }

        /// <summary>
        /// Die is attached to Complete and detaches itself when the die animation completes.
        /// </summary>
        private void PlayDieAnimation()
        {
            BossModel.AnimationState.SetAnimation (0, DieAnimation, false);
            BossModel.AnimationState.Complete += Die;
        }

        private void PlayFightAnimation()
        {
            BossModel.AnimationState.SetAnimation(0, FightAnimation, true);
        }
        
        /// <summary>
        /// Take-damage plays on track 1 over the fight loop on track 0, so the fight keeps running
        /// underneath. Each call adds one ClearTakeDamageTrack subscription, and each completion on
        /// track 1 removes one.
        /// </summary>
        private void PlayTakeDamageAnimation()
        {
            BossModel.AnimationState.AddAnimation(1, TakeDamageAnimation, false , 0f);
            BossModel.AnimationState.Complete += ClearTakeDamageTrack;
        }

        private void ClearTakeDamageTrack(TrackEntry trackEntry)
        {
            // The fight loop on track 0 also raises Complete on every loop, so only track 1
            // completions clear the take-damage layer.
            if (trackEntry.TrackIndex != 1)
            {
                return;
            }
            BossModel.AnimationState.ClearTrack(1);
            BossModel.AnimationState.Complete -= ClearTakeDamageTrack;
        }

        public void ResetBoss()
        {
            // Does not add the boss to the dead list, so a boss reset this way can spawn again at
            // the next qualifying score.
            MakeBossButtonInteractable(false);
            DestroyCurrentBossModel();
            _currentBoss = null;
            _heroHitCount = 0;
            Hero.SimpleHit -= OnHeroHit;
        }

        public void Reset()
        {
            // Forgets every defeated boss, so each can appear again once its score is reached.
            _deadBosses = new List<string>();
            ResetBoss();
        }

        public void DestroyCurrentBossModel()
        {
            // Destroy acts at the end of the frame, so the component still exists for the rest of
            // this one.
            var bossSkeletonGraphic = GetComponent<SkeletonGraphic>();
            Destroy(bossSkeletonGraphic);
        }

        /// <summary>
        /// BossAppearedEvent fires during spawn before the birth animation is set; BossDeadEvent
        /// fires after the die animation completes and the boss is reset.
        /// </summary>
        public event BossAction BossAppearedEvent;
        public event BossAction BossDeadEvent;

        public delegate void BossAction();
    }
}
