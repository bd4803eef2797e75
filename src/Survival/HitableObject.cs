namespace Survival
{
    /// <summary>
    /// Anything that takes damage: the player, animals and zombies.
    /// </summary>
    public interface HitableObject
    {
        void GetHit(float _damage);
    }
}
