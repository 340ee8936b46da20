/*
 * SendMessage shows this object and sets the Animator's BossTime flag; End only hides it, leaving
 * the flag set.
 */
using UnityEngine;

namespace GameResources.Scripts.Unit.Boss
{
    public class BossMessage : MonoBehaviour
    {
        public Animator Animator;

        public void SendMessage()
        {
            gameObject.SetActive(true);
            Animator.SetBool("BossTime", true);
        }

        public void End()
        {
            gameObject.SetActive(false);
        }
    }
}
