/*
 * Drives a wandering animal that attacks the player, run by an AI state machine stepped in
 * FixedUpdate. Start caches the agent, character and animator, derives attack ranges from the
 * agent's stopping distance and begins in Wait. Each physics tick the animal hides when far from
 * the player, then idles around its spawn point, chases the player inside aggressionDistance, and
 * attacks through a Hitting animator flag. The flag is cleared only when EndHitting is called.
 * Damage arrives through GetHit, which also provokes a chase; reaching zero health triggers Death,
 * which drops meat and leaves a corpse until the player moves away.
 */
using UnityEngine;

namespace Survival
{
    public class Animal : MonoBehaviour, HitableObject
    {
        /// <summary>
        /// None is the default until Start runs and only stands still; Eating does nothing, and no
        /// method here sets it.
        /// </summary>
        public enum AnimalAIState
        {
            None,
            Wait,
            Walk,
            Chase,
            Attack,
            Eating,
            Death
        }

        private AnimalAIState state;
        private Animator m_Animator;

        [SerializeField] public float maxHealth;
        private float _health;
        public float aggressionDistance;
        public float leaveDistance;
        /// <summary>
        /// Derived in Start from the agent's stopping distance; the gap between min and max keeps
        /// the animal from flipping between Chase and Attack each tick.
        /// </summary>
        private float attackDistanceMin;
        private float attackDistanceMax;
        public float destroyCorpseDistance;
        public float walkRadius;

        private Vector3 startPos;
        private Vector3 walkTargetPos;
        private bool isHitting;
        /// <summary>
        /// Starts below zero so the first attack can begin at once.
        /// </summary>
        private float attackDelay = -1.0f;
        private Transform target;
        /// <summary>
        /// Counts down both the idle time in Wait and the minimum wander time in Walk.
        /// </summary>
        private float waitWalkTimer;

        public NavMeshAgent agent { get; private set; }
        public ThirdPersonCharacter character { get; private set; }

        /// <summary>
        /// Death runs before clamping, so 10 health minus 15 damage calls Death and stores 0.
        /// </summary>
        public float Health { get { return _health; }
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

            // With a stopping distance of 1, attacking starts under 1.4 units and is abandoned
            // beyond 1.8.
            attackDistanceMin = agent.stoppingDistance * 1.4f;
            attackDistanceMax = agent.stoppingDistance * 1.8f;

            // The agent moves the transform but never turns it; here facing is set directly only
            // by LookAt in the Attack state.
            agent.updateRotation = false;
            agent.updatePosition = true;

            m_Animator = GetComponent<Animator>();

            _health = maxHealth;

            // Spawn position is the centre of every random wander target.
            startPos = transform.position;
            Wait();
        }

        private void Update()
        {
            if (Game.Instance.state == Game.GameState.Game)
            {
                // The cooldown only runs while the game is in its Game state, so pauses also
                // freeze it; it stops at a small negative value.
                if (attackDelay >= 0.0f) attackDelay -= Time.deltaTime;
            }

            // Removes animals that have fallen far below the world, whatever the game state.
            if (transform.position.y < -5000)
                Destroy(gameObject);
        }

        private void FixedUpdate()
        {
            if (Game.Instance.state == Game.GameState.Game)
            {
                // -100 when no player exists; CheckPlayerForAttack rejects any non-positive
                // distance.
                float dist = PlayerController.Instance ? Vector3.Distance(PlayerController.Instance.transform.position, transform.position) : -100;
                float targetDist = 0;

                // Hides beyond 60 and unhides below 50; between the two the current visibility is
                // kept so it does not toggle at one boundary.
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

                // Hidden animals run no AI at all, so they neither wander nor have their corpse
                // removed.
                if (!character.isHidded)
                {
                    switch (state)
                    {
                        case AnimalAIState.None:
                            character.Move(Vector3.zero, false, false);
                            break;

                        case AnimalAIState.Wait:
                            character.Move(Vector3.zero, false, false);
                            if (CheckPlayerForAttack(dist))
                            {
                                Chase(PlayerController.Instance.transform);
                            }
                            // Once the idle timer runs out a new wander point is picked and the
                            // animal switches to Walk.
                            waitWalkTimer -= Time.fixedDeltaTime;
                            if (waitWalkTimer < 0.0f)
                            {
                                float angle = Random.Range(0.0f, Mathf.PI * 2);
                                targetDist = Random.Range(0.0f, walkRadius);
                                // A random point within walkRadius of startPos on the horizontal
                                // plane; angle 0 gives sin 0 and cos 1, so the point lies
                                // targetDist along +z.
                                walkTargetPos = startPos + new Vector3(targetDist * Mathf.Sin(angle), 0, targetDist * Mathf.Cos(angle));
                                Walk();
                            }
                            break;

                        case AnimalAIState.Walk:
                            agent.SetDestination(walkTargetPos);
                            character.Move(agent.desiredVelocity, false, false);
                            if (CheckPlayerForAttack(dist))
                            {
                                Chase(PlayerController.Instance.transform);
                            }
                            waitWalkTimer -= Time.fixedDeltaTime;
                            // Squared horizontal distance to the wander point, ignoring height,
                            // compared with a squared threshold so no square root is needed.
                            targetDist = (transform.position.x - walkTargetPos.x) * (transform.position.x - walkTargetPos.x) +
                                    (transform.position.z - walkTargetPos.z) * (transform.position.z - walkTargetPos.z);
                            // Both conditions are required: with attackDistanceMin 1.4 the animal
                            // must be within sqrt(1.96) of the point and have walked at least the
                            // 2 to 8 seconds set by Walk.
                            if (waitWalkTimer < 0.0f && targetDist < attackDistanceMin * attackDistanceMin)
                            {
                                Wait();
                            }
                            break;

                        case AnimalAIState.Chase:
                            if (target != null)
                            {
                                float distToTarget = Vector3.Distance(transform.position, target.position);
                                if (distToTarget < attackDistanceMin)
                                {
                                    Attack(target);
                                }
                                else
                                {
                                    // Giving up sends it to Walk toward the last chosen wander
                                    // point.
                                    if (distToTarget > leaveDistance)
                                    {
                                        Walk();
                                    }
                                }
                                agent.SetDestination(PlayerController.Instance.transform.position);
                                character.Move(agent.desiredVelocity, false, false);
                            }
                            else
                            {
                                Wait();
                            }
                            break;
                        case AnimalAIState.Attack:
                            character.Move(Vector3.zero, false, false);
                            if (target != null)
                            {
                                transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
                            }

                            // While a hit animation is in progress the state is not re-evaluated,
                            // only facing is updated.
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
                                        // A hit starts only once the cooldown set by EndHitting
                                        // has run out.
                                        if (attackDelay < 0.0f)
                                        {
                                            HitableObject hitableObject = target.GetComponent<HitableObject>();
                                            if (hitableObject != null)
                                            {
                                                TryHit();
                                            }
                                            else
                                            {
                                                // A target that cannot take damage is abandoned.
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

                        case AnimalAIState.Eating:
                            break;

                        case AnimalAIState.Death:
                            // The corpse stays until the player is at least destroyCorpseDistance
                            // away, or at once if there is no player.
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
            // Requires a positive distance, so the -100 no-player value never triggers aggression.
            if (dist > 0 && dist < aggressionDistance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any hit makes the animal chase the player, even from outside aggressionDistance; hits on
        /// a dead animal are ignored.
        /// </summary>
        public void GetHit(float _damage)
        {
            if (state != AnimalAIState.Death)
            {
                if (PlayerController.Instance != null)
                {
                    Chase(PlayerController.Instance.transform);
                }

                Health -= _damage;
            }
        }

        private void TryHit()
        {
            // Sets the flag that freezes the Attack state until EndHitting clears it.
            isHitting = true;
            m_Animator.SetBool("Hitting", true);
        }

        /// <summary>
        /// Damage is scaled by a random factor from 0.75 to 1.25, so damage 20 deals 15 to 25.
        /// </summary>
        public void HitTarget()
        {
            if (target != null)
            {
                HitableObject hitableObject = target.GetComponent<HitableObject>();
                if (hitableObject != null)
                {
                    hitableObject.GetHit(damage * Random.Range(0.75f, 1.25f));
                }
            }
        }

        public void EndHitting()
        {
            isHitting = false;
            m_Animator.SetBool("Hitting", false);
            // Ends the hit and sets a 1.5 to 3.5 second cooldown that Update counts down.
            attackDelay = Random.Range(1.5f, 3.5f);
        }

        public void Wait()
        {
            state = AnimalAIState.Wait;

            // Idle lasts 2 to 8 seconds before the next wander.
            waitWalkTimer = Random.Range(2.0f, 8.0f);
        }

        public void Walk()
        {
            state = AnimalAIState.Walk;

            // In Walk this is a minimum walking time rather than a limit.
            waitWalkTimer = Random.Range(2.0f, 8.0f);
        }

        public void Chase(Transform _target)
        {
            target = _target;

            state = AnimalAIState.Chase;
        }

        public void Attack(Transform _target)
        {
            target = _target;

            state = AnimalAIState.Attack;
        }

        /// <summary>
        /// Sets the Death state that GetHit checks, then spawns one meatPrefab at each meat point,
        /// parented to that point's parent.
        /// </summary>
        private void Death()
        {
            m_Animator.SetBool("Death", true);
            character.Kill();
            state = AnimalAIState.Death;
            foreach(Transform point in meatPoints)
            {
                GameObject meat = (GameObject)Instantiate(meatPrefab, point.position, Quaternion.identity);
                meat.transform.parent = point.parent;
            }
        }

        public float damage;

        public Transform[] meatPoints;
        public GameObject meatPrefab;
    }
}
