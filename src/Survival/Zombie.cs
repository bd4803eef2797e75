/*
 * Drives a zombie enemy with a physics-tick state machine similar to the wandering animal but
 * without any wandering. Start caches components, passes its skin renderer to the character, picks
 * a random texture and begins in Wait. The zombie stands still until the player comes inside
 * aggressionDistance, then chases and attacks through a Hitting animator flag cleared by
 * EndHitting. GetHit only lowers health, and Death leaves a corpse until the player moves away.
 */
using UnityEngine;

namespace Survival
{
    public class Zombie : MonoBehaviour, HitableObject
    {
        public enum ZombieAIState
        {
            None,
            Wait,
            Walk,
            Chase,
            Attack,
            Eating,
            Death
        }

        private ZombieAIState state;
        /// <summary>
        /// Read nowhere in this class.
        /// </summary>
        public bool isTimid;
        private Animator m_Animator;

        public float maxHealth;
        private float _health;
        public float aggressionDistance;
        public float leaveDistance;
        private float attackDistanceMin;
        private float attackDistanceMax;
        /// <summary>
        /// A dead zombie is removed once the player is at least this far away.
        /// </summary>
        public float destroyCorpseDistance;

        private bool isHitting;
        /// <summary>
        /// Starts below zero so the first attack can begin immediately.
        /// </summary>
        private float attackDelay = -1.0f;
        private Transform target;
        public SkinnedMeshRenderer skin;
        public Texture[] skinTextures;

        public NavMeshAgent agent { get; private set; }
        public ThirdPersonCharacter character { get; private set; }

        /// <summary>
        /// Death is triggered before clamping, so any blow that takes health to zero or below
        /// kills, and the stored value becomes 0.
        /// </summary>
        public float Health
        {
            get { return _health; }
            set
            {
                if (value <= 0) Death();
                _health = Mathf.Clamp(value, 0, maxHealth);
            }
        }

        private void Start()
        {
            agent = GetComponentInChildren<NavMeshAgent>();
            character = GetComponent<ThirdPersonCharacter>();

            // Hands the renderer to the character before the texture is chosen below.
            character.skin = skin;

            // With a stopping distance of 2, attacks begin under 2.8 units and stop beyond 3.6,
            // leaving a band that prevents Chase/Attack flapping.
            attackDistanceMin = agent.stoppingDistance * 1.4f;
            attackDistanceMax = agent.stoppingDistance * 1.8f;

            agent.updateRotation = false;
            agent.updatePosition = true;

            m_Animator = GetComponent<Animator>();

            _health = maxHealth;

            state = ZombieAIState.Wait;

            // Picks one texture uniformly; the integer Random.Range excludes its upper bound, so
            // every index is valid.
            skin.material.mainTexture = skinTextures[Random.Range(0, skinTextures.Length)];
        }

        private void Update()
        {
            if (Game.Instance.state == Game.GameState.Game)
            {
                // The cooldown is frozen whenever the game is not in its Game state.
                if (attackDelay >= 0.0f) attackDelay -= Time.deltaTime;
            }

            // Removes zombies that fall far below the world.
            if (transform.position.y < -5000)
                Destroy(gameObject);
        }

        private void FixedUpdate()
        {
            if (Game.Instance.state == Game.GameState.Game)
            {
                // -100 stands for no player and can never pass CheckPlayerForAttack.
                float dist = PlayerController.Instance ? Vector3.Distance(PlayerController.Instance.transform.position, transform.position) : -100;

                // Hides beyond 60 units and unhides below 50, keeping its state in between.
                if (!character.isHidded && dist > 60)
                {
                    character.Hide();
                }
                else
                {
                    if (character.isHidded && dist < 50)
                    {
                        character.Unhide();
                    }
                }

                // While hidden the zombie is fully inert, including corpse removal.
                if (!character.isHidded)
                {
                    switch (state)
                    {
                        case ZombieAIState.None:
                            character.Move(Vector3.zero, false, false);
                            break;

                        case ZombieAIState.Wait:
                            character.Move(Vector3.zero, false, false);
                            if (CheckPlayerForAttack(dist))
                            {
                                Chase(PlayerController.Instance.transform);
                            }
                            break;

                        // Behaves exactly like Wait: standing still and watching for the player.
                        case ZombieAIState.Walk:
                            character.Move(Vector3.zero, false, false);
                            if (CheckPlayerForAttack(dist))
                            {
                                Chase(PlayerController.Instance.transform);
                            }
                            break;

                        // Once chasing there is no give-up distance; only a lost target returns it
                        // to Wait.
                        case ZombieAIState.Chase:
                            if (target != null)
                            {
                                float distToTarget = Vector3.Distance(transform.position, target.position);
                                if (distToTarget < attackDistanceMin)
                                {
                                    Attack(target);
                                }
                                agent.SetDestination(PlayerController.Instance.transform.position);
                                character.Move(agent.desiredVelocity, false, false);
                            }
                            else
                            {
                                Wait();
                            }
                            break;
                        case ZombieAIState.Attack:
                            character.Move(Vector3.zero, false, false);
                            if (target != null)
                            {
                                transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));                                
                            }

                            // During a hit animation only facing is updated until EndHitting
                            // clears the flag.
                            if (!isHitting)
                            {
                                if (target != null)
                                {
                                    float distToTargetAtt = Vector3.Distance(transform.position, target.position);
                                    if (distToTargetAtt > attackDistanceMax)
                                    {
                                        Chase(target);
                                    }
                                    else
                                    {
                                        // Attacks only when the cooldown from the previous
                                        // EndHitting has elapsed.
                                        if (attackDelay < 0.0f)
                                        {
                                            HitableObject hitableObject = target.GetComponent<HitableObject>();
                                            if (hitableObject != null)
                                            {
                                                TryHit();
                                            }
                                            else
                                            {
                                                Wait();
                                            }
                                        }
                                    }
                                    character.Move(Vector3.zero, false, false);
                                }
                                else
                                {
                                    Wait();
                                }
                            }
                            break;

                        case ZombieAIState.Eating:
                            break;

                        // The corpse is destroyed when the player is far enough away, or
                        // immediately without a player.
                        case ZombieAIState.Death:
                            if (PlayerController.Instance != null)
                            {
                                if (Vector3.Distance(PlayerController.Instance.transform.position, transform.position) >= destroyCorpseDistance)
                                {
                                    Destroy(gameObject);
                                }
                            }
                            else
                            {
                                Destroy(gameObject);
                            }
                            break;
                    }

                }
            }
        }

        private bool CheckPlayerForAttack(float dist)
        {
            // Distance must be positive and under aggressionDistance; the no-player value -100
            // fails the first test.
            if (dist > 0 && dist < aggressionDistance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike a provoked animal, a hit zombie keeps its current state; hits after death are
        /// ignored.
        /// </summary>
        public void GetHit(float _damage)
        {
            if (state != ZombieAIState.Death)
            {
                Health -= _damage;
            }
        }

        private void TryHit()
        {
            isHitting = true;
            m_Animator.SetBool("Hitting", true);
        }

        public void HitTarget()
        {
            if (target != null)
            {
                HitableObject hitableObject = target.GetComponent<HitableObject>();
                if (hitableObject != null)
                {
                    // Damage is a fixed random amount from 5 to 20, independent of any field.
                    hitableObject.GetHit(Random.Range(5.0f, 20.0f));
                }
            }
        }

        public void EndHitting()
        {
            isHitting = false;
            m_Animator.SetBool("Hitting", false);
            // Sets a 1.5 to 3.5 second pause before the next hit can start.
            attackDelay = Random.Range(1.5f, 3.5f);
        }

        public void Wait()
        {
            state = ZombieAIState.Wait;
        }

        public void Walk()
        {
            state = ZombieAIState.Walk;
        }

        public void Chase(Transform _target)
        {
            target = _target;

            state = ZombieAIState.Chase;
        }

        public void Attack(Transform _target)
        {
            target = _target;

            state = ZombieAIState.Attack;
        }

        /// <summary>
        /// Switching to Death also blocks further GetHit calls.
        /// </summary>
        private void Death()
        {
            m_Animator.SetBool("Death", true);
            character.Kill();
            state = ZombieAIState.Death;
        }
    }
}
