using UnityEngine;

namespace Survival
{
    /// <summary>
    /// Food or meat lying in the world. It can be eaten once, and is removed when eaten.
    /// </summary>
    public class Food : MonoBehaviour
    {
        private bool eaten;

        public bool Eat()
        {
            if (eaten) return false;

            eaten = true;
            Destroy(gameObject);
            return true;
        }
    }
}
