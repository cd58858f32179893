/*
 * Drives an enemy that patrols waypoints, walks to a heard sound, chases and attacks the player,
 * and switches off navigation and animation on death. Update runs only while the NavMeshAgent is
 * enabled and gotUp is true. Each frame it tests line of sight with inFov, then picks one state
 * through an ordered chain of checks on heardSound, the countdown chaseTime and the distance to
 * Player. Shoot and Die disable the agent, which halts Update until NAVMeshEnable or getup turns
 * it back on. Patrol, Chase, Shoot and the walking branch of Investigation each write all six
 * Animator bools with exactly one set true.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class NewEnemyAi : MonoBehaviour
{
    /// <summary>
    /// Damage counts down from this value; getup restores it to 100.
    /// </summary>
    public int Health;
    public GameObject ShootButtonGlow;

    public GameObject MainCamera;

    public Transform Player;
    public GameObject[] PlayerCanvas;
    private NavMeshAgent navmesh;
    private Animator anim;
    /// <summary>
    /// Index of the next waypoint in WalkPoints; GoToNextWalkingPoint advances and wraps it.
    /// </summary>
    private int WalkDestinationPoints = 0;

    private bool isInFov = false;

    private Vector3 lastKnownPostition;
    public Transform heardSoundPosition;

    private bool haveLastKnownPos = false;

    /// <summary>
    /// Seconds of chasing left after sight is lost. Seeing or attacking the player sets it to 5,
    /// and Update counts it down.
    /// </summary>
    private float chaseTime = 0;

    private bool startwalk = true;
    /// <summary>
    /// Idle countdown in seconds at a waypoint before the enemy moves to the next one; it resets to
    /// 5 each time it runs out.
    /// </summary>
    public float Timeleft = 5;

    private int rotationSpeed = 5;
    public float PositionGatherTime = 1f;

    public bool FirstSite;

    [Header("======Vision======")]
    public Transform VisionCenterPoint;
    public float MaxAngle;
    public float MaxRadius;

    public Transform[] WalkPoints;

    [Header("======Sounds======")]

    public AudioSource PatrolSound;
    public AudioSource ChaseSound;
    /// <summary>
    /// When true and the player is unseen, Update runs Investigation toward heardSoundPosition. It
    /// is cleared on arrival within 2 units or whenever Chase runs.
    /// </summary>
    public bool heardSound = false;

    public bool IsInTimeSlowArea;

    public UnityEvent OnDeath;

    public UnityEvent OnGetup;

    /// <summary>
    /// Update does nothing while this is false; GotUpp sets it true.
    /// </summary>
    [Header("======Extras======")] private bool gotUp = true;
    /// <summary>
    /// Editor view of the vision cone. It draws a sphere of MaxRadius, two edges at plus and minus
    /// MaxAngle around the vision point's up axis, and the forward line in black. The line toward
    /// Player is red while the player is in view and green otherwise.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(VisionCenterPoint.position, MaxRadius);

        Vector3 fovLine1 = Quaternion.AngleAxis(MaxAngle, VisionCenterPoint.up) * VisionCenterPoint.forward * MaxRadius;
        Vector3 fovLine2 = Quaternion.AngleAxis(-MaxAngle, VisionCenterPoint.up) * VisionCenterPoint.forward * MaxRadius;

        Gizmos.color = Color.blue;
        Gizmos.DrawRay(VisionCenterPoint.position, fovLine1);
        Gizmos.DrawRay(VisionCenterPoint.position, fovLine2);

        if (isInFov)
        {
            Gizmos.color = Color.red;
        }
        else
        {
            Gizmos.color = Color.green;
        }

        Gizmos.DrawRay(VisionCenterPoint.position, (Player.position - VisionCenterPoint.position).normalized * MaxRadius);

        Gizmos.color = Color.black;
        Gizmos.DrawRay(VisionCenterPoint.position, VisionCenterPoint.forward * MaxRadius);
    }
    /// <summary>
    /// Returns true only when three tests pass. The target must be inside maxRadius, and within
    /// maxAngle of Enemy.forward, with the vertical part of the direction zeroed. The first raycast
    /// hit toward the target must also be the target itself, so any collider in between blocks
    /// sight. On success it also turns this enemy slightly toward Player, so each call has that
    /// side effect.
    /// </summary>
    public bool inFov(Transform Enemy, Transform target, float maxAngle, float maxRadius)
    {
        Collider[] overlaps = new Collider[10000];

        int count = Physics.OverlapSphereNonAlloc(Enemy.position, maxRadius, overlaps);
        for (int i = 0; i < count + 1; i++)
        {
            if (overlaps[i] != null && overlaps[i].transform == target)
            {
                Vector3 directionBetween = (target.position - Enemy.position).normalized;
                directionBetween.y *= 0;
                float angle = Vector3.Angle(Enemy.forward, directionBetween);

                if (angle <= maxAngle)
                {
                    Ray ray = new Ray(Enemy.position, target.position - Enemy.position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, maxRadius))
                    {

                        print(hit.transform.name);
                        if (hit.transform == target)
                        {
                            Vector3 direction = Player.position - transform.position;
                            direction.y = 0;
                            Quaternion rotation = Quaternion.LookRotation(direction);
                            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 1f);
                            return true;
                        }
                    }
                }
            }
        }


        return false;
    }

    void Start()
    {
        // Player is looked up by the Player tag 0.2 seconds after Start rather than at once.
        Invoke("findPlayerWithDelay", 0.2f);

        navmesh = GetComponent<NavMeshAgent>();
        MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        anim = GetComponent<Animator>();

    }
    void findPlayerWithDelay()
    {
        Player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    // Update is called once per frame
    void Update()
    {
        if (navmesh.enabled && gotUp)
        {
            isInFov = inFov(VisionCenterPoint, Player, MaxAngle, MaxRadius);

            var distFromPlayer = Vector3.Distance(Player.transform.position, transform.position);
            // Checks run in this order, so a heard sound outranks a running chaseTime. A seen
            // player is chased beyond 1 unit and attacked within 1 unit. Example: unseen at 10
            // units with no sound and chaseTime 0 gives Patrol. Unseen at 2 units under the same
            // conditions matches no branch, so the previous destination and animation stay in
            // place.
            if (!isInFov && distFromPlayer > 3 && !heardSound && chaseTime <= 0)
            {
                Patrol();
                print("in Patrol");
            }
            else if (!isInFov && heardSound)
            {
                Investigation();
                print("in investigation");
            }
            else if (!isInFov && chaseTime > 0)
            {
                chaseTime -= Time.deltaTime;
                Chase();
                print("in chase 1");
            }
            else if (isInFov && distFromPlayer > 1)
            {
                Chase();
                // Refreshed on every frame the player is seen, so the out-of-sight chase lasts 5
                // seconds from the last sighting.
                chaseTime = 5f;
                print("in chase 2");
            }
            else if (isInFov && distFromPlayer < 1)
            {
                Shoot();
                print("in Attack");
            }
        }

    }

    private void Patrol()
    {
        // remainingDistance is measured to the current destination. Within 3 units of a waypoint
        // the enemy stands with speed 0 until Timeleft reaches 0, then heads for the next point.
        if (navmesh.remainingDistance < 3)
        {
            FirstSite = false;
            anim.SetBool("isIdle", true);
            anim.SetBool("isWalk", false);
            anim.SetBool("isRun", false);
            anim.SetBool("isAttack", false);
            anim.SetBool("isGetHit", false);
            anim.SetBool("isShout", false);

            navmesh.speed = 0;

            Timeleft -= Time.deltaTime;
            if (Timeleft <= 0)
            {
                Timeleft = 5f;
                navmesh.speed = 1.5f;
                GoToNextWalkingPoint();
            }

        }
        else
        {

            navmesh.speed = 1.5f;
            anim.SetBool("isIdle", false);
            anim.SetBool("isWalk", true);
            anim.SetBool("isRun", false);
            anim.SetBool("isAttack", false);
            anim.SetBool("isGetHit", false);
            anim.SetBool("isShout", false);


        }

    }

    private void Chase()
    {
        // The destination follows the player's current position each frame, and clearing
        // heardSound drops any sound noticed during the chase.
        haveLastKnownPos = true;
        heardSound = false;
        PositionGatherTime = 2f;

        navmesh.SetDestination(Player.transform.position);
        navmesh.speed = 3.5f;
        anim.SetBool("isIdle", false);
        anim.SetBool("isWalk", false);
        anim.SetBool("isRun", true);
        anim.SetBool("isAttack", false);
        anim.SetBool("isGetHit", false);
        anim.SetBool("isShout", false);
    }
    private void Shoot()
    {

        navmesh.speed = 0;
        // Disabling the agent stops Update's state selection, so the attack pose holds until
        // NAVMeshEnable re-enables the agent.
        navmesh.enabled = false;



        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Player.position - transform.position), rotationSpeed * Time.deltaTime);
        anim.SetBool("isIdle", false);
        anim.SetBool("isWalk", false);
        anim.SetBool("isRun", false);
        anim.SetBool("isAttack", true);
        anim.SetBool("isGetHit", false);
        anim.SetBool("isShout", false);




        // Once the agent is back, this timer keeps the enemy chasing for 5 seconds even without
        // sight.
        chaseTime = 5;
    }
    private void Investigation()
    {

        float distFromsound = Vector3.Distance(heardSoundPosition.transform.position, transform.position);
        // Within 2 units the sound counts as investigated. Clearing heardSound lets the next frame
        // fall back to Patrol or the chase timer.
        if (distFromsound < 2)
        {
            print(distFromsound);
            heardSound = false;
        }
        else
        {
            navmesh.SetDestination(heardSoundPosition.position);
            navmesh.speed = 1.5f;
            anim.SetBool("isIdle", false);
            anim.SetBool("isWalk", true);
            anim.SetBool("isRun", false);
            anim.SetBool("isAttack", false);
            anim.SetBool("isGetHit", false);
            anim.SetBool("isShout", false);
        }
        //go to last sound position
    }

    /// <summary>
    /// Once Health is 0 or below, each further call runs Die and OnDeath again; the kill is counted
    /// once, when Health first reaches 0.
    /// </summary>
    public void Damage(int damage)
    {
        if (Health > 0)
        {
            Health -= damage;
            if (Health <= 0)
            {
                GameController.zombieKill++;
                Die();
            }

        }
        else
        {
            Die();



        }
    }

    /// <summary>
    /// Runs OnDeath listeners first, then turns off navigation and animation; the disabled agent
    /// also stops Update.
    /// </summary>
    public void Die()
    {
        OnDeath.Invoke();
        navmesh.enabled = false;
        anim.enabled = false;
    }

    public void GotUpp()
    {

        gotUp = true;
    }

    /// <summary>
    /// Reverses Die. It calls CallGetUp(0) on the RagdollHelper, refills Health to 100, re-enables
    /// the agent and raises OnGetup.
    /// </summary>
    private void getup()
    {
        gameObject.GetComponent<RagdollHelper>().CallGetUp(0);
        Health = 100;
        navmesh.enabled = true;
        OnGetup.Invoke();
    }
    private void lastPos()
    {
        lastKnownPostition = Player.position;

    }

    /// <summary>
    /// Example with three points: index 2 sends the agent to WalkPoints[2] and wraps the index to
    /// 0. An empty array leaves the destination as it was.
    /// </summary>
    public void GoToNextWalkingPoint()
    {
        if (WalkPoints.Length == 0)
            return;


        // Set the agent to go to the currently selected destination.
        navmesh.destination = WalkPoints[WalkDestinationPoints].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        WalkDestinationPoints = (WalkDestinationPoints + 1) % WalkPoints.Length;
    }

    public void NAVMeshEnable()
    {
        navmesh.enabled = true;
    }

    public void EndAttack()
    {



    }
}
