using UnityEngine;

namespace Survival
{
    /// <summary>
    /// Body of an animal or zombie. The NavMeshAgent moves its position; this turns it toward the
    /// way it goes, drives the animator and hides it when far away.
    /// </summary>
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public SkinnedMeshRenderer skin;
        public bool isHidded;

        private bool isDead;

        public void Hide()
        {
            isHidded = true;
            skin.enabled = false;
        }

        public void Unhide()
        {
            isHidded = false;
            skin.enabled = true;
        }

        public void Move(Vector3 move, bool crouch, bool jump)
        {
            // A dead body no longer turns or walks.
            if (isDead) return;

            if (move != Vector3.zero) transform.rotation = Quaternion.LookRotation(move);
            GetComponent<Animator>().SetFloat("Forward", move.magnitude);
        }

        public void Kill()
        {
            isDead = true;
        }
    }
}
