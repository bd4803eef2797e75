/*
 * Forwards a HitTarget call on its object to the player controller singleton, doing nothing when
 * no player exists.
 */
using UnityEngine;

namespace Survival
{
    public class PlayerAnimatorListener : MonoBehaviour
    {
        private Animator anim;
        private void Start()
        {
            anim = GetComponent<Animator>();
        }

        public void HitTarget()
        {
            if (PlayerController.Instance != null)
            {
                PlayerController.Instance.HitTarget();
            }
        }
    }
}
