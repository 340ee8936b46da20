/*
 * Wraps an explosion animation. Play activates the animator's object and sets its "Explosion"
 * flag, and ResetAlphaChannel makes every child sprite fully transparent.
 */
using UnityEngine;

namespace GameResources.Scripts.Unit.Visitor
{
    public class ExplosionEffectManager : MonoBehaviour
    {
        public Animator ExplosionAnimator;
        private SpriteRenderer[] _animSpriteRenderers;


        private void Start()
        {
            if (ExplosionAnimator == null)
            {
                // Falls back to an Animator on this same object.
                ExplosionAnimator = GetComponent<Animator>();
            }

            // Filled only here, so ResetAlphaChannel needs Start to have run first.
            _animSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        }

        public void ResetAlphaChannel()
        {
            foreach (var spriteRenderer in _animSpriteRenderers)
            {
                var color = spriteRenderer.color;
                color.a = 0;
                spriteRenderer.color = color;
            }
        }

        public void Play()
        {
            ExplosionAnimator.gameObject.SetActive(true);
            ExplosionAnimator.SetBool("Explosion", true);
        }
    }
}
