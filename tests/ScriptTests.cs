/*
 * Tests for standalone gameplay scripts, each placed on GameObjects built in code and driven by
 * the test Engine's frame and time stepping. Every test builds its own objects, uses Engine.Frame
 * or Engine.Run to let updates and timers advance, and then checks events, fields or component
 * state. The helpers At, Player, Zombie and Enemy put together the shared setups, with fixed
 * positions so that distances and angles can be worked out.
 */
using System.Linq;
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The scripts that stand alone, each in a scene built here as a loaded scene would hold it.</summary>
public class ScriptTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor clears the engine and stored
    /// preferences before every test.
    /// </summary>
    public ScriptTests()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// The object is parented with worldPositionStays false and only then given its position, so x,
    /// y and z are always world coordinates, even under a parent.
    /// </summary>
    static GameObject At(string name, float x, float y, float z, Transform parent = null)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent, false);
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    /// <summary>
    /// The Player tag and a collider let the player be found by tag and passed to trigger handlers.
    /// </summary>
    static GameObject Player(float x, float z)
    {
        var player = At("Player", x, 0, z);
        player.tag = "Player";
        player.AddComponent<SphereCollider>();
        return player;
    }

    [Fact]
    public void CounterFiresThreeSecondsAfterTheThirdDecrement()
    {
        var counter = new GameObject("Counter").AddComponent<Counter>();
        int fired = 0;
        counter.OnCounterReachesZero.AddListener(() => fired++);
        // Two decrements followed by four seconds must not fire anything, because the count has
        // not reached zero yet.
        counter.decrement();
        counter.decrement();
        Engine.Run(4);
        Assert.Equal(0, fired);
        counter.decrement();
        // After the third decrement, 2.9 seconds is still too early and 3.1 seconds is late
        // enough, so the event must fire close to three seconds.
        Engine.Run(2.9f);
        Assert.Equal(0, fired);
        Engine.Run(0.2f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void LiftGoesUpThenDown()
    {
        var lift = new GameObject("Lift").AddComponent<Lift>();
        string moves = "";
        lift.LiftUp.AddListener(() => moves += "up-event ");
        lift.LiftDown.AddListener(() => moves += "down-event ");
        lift.LiftButton();
        lift.LiftButton();
        // Two presses are expected to fire the down event first and then the up event, with IsUp
        // ending false.
        Assert.Equal("down-event up-event ", moves);
        Assert.False(lift.IsUp);
    }

    [Fact]
    public void FinalDoorOpensOnlyOnceUnlocked()
    {
        var door = new GameObject("FinalDoor").AddComponent<OpenFinalDOor>();
        door.IsLocked = true;
        string said = "";
        door.DoorLocked.AddListener(() => said += "locked ");
        door.DoorOpend.AddListener(() => said += "opened ");
        // While the door is locked, OpenDoor fires only DoorLocked. After UnclockDoor, the same
        // call fires DoorOpend.
        door.OpenDoor();
        door.UnclockDoor();
        door.OpenDoor();
        Assert.Equal("locked opened ", said);
    }

    [Fact]
    public void NewPositionDiffersFromTheLast()
    {
        var item = new GameObject("Key").AddComponent<ChangePositionOnStart>();
        // Three spots sit at x 0, 10 and 20, so each spot has its own x value.
        item.Positions = Enumerable.Range(0, 3).Select(i => At("Spot" + i, i * 10, 0, 0).transform).ToArray();
        // A single frame lets the script's start-up logic run before any button presses.
        Engine.Frame();
        // Twenty presses make a repeated spot very likely unless the script rules it out. posNum
        // must also index the spot that was actually used.
        for (int i = 0; i < 20; i++)
        {
            float last = item.transform.position.x;
            item.ChangePosOnButtonPress();
            Assert.NotEqual(last, item.transform.position.x);
            Assert.Equal(item.Positions[item.posNum].position.x, item.transform.position.x);
        }
    }

    static (CheckForPlayerGun, v_AIController, SphereCollider) Zombie()
    {
        var zombie = new GameObject("Zombie");
        var ai = zombie.AddComponent<v_AIController>();
        // The sense sphere is a child of the zombie, and its radius is what gets widened. Unity's
        // default sphere radius is 0.5.
        var sense = At("Sense", 0, 0, 0, zombie.transform).AddComponent<SphereCollider>();
        return (zombie.AddComponent<CheckForPlayerGun>(), ai, sense);
    }

    [Fact]
    public void ZombieTriggersInTurnThenWidensDetection()
    {
        var (check, ai, sense) = Zombie();
        string fired = "";
        check.trigger1.AddListener(() => fired += "1");
        check.trigger2.AddListener(() => fired += "2");
        check.trigger3.AddListener(() => fired += "3");
        var player = Player(1, 0);
        // The shooter manager has no rWeapon, so the player counts as unarmed.
        player.AddComponent<vShooterManager>();
        var collider = player.GetComponent<Collider>();
        // Three entries by an unarmed player fire trigger1, trigger2 and trigger3 in turn, and the
        // radius stays at its 0.5 default.
        for (int i = 0; i < 3; i++) check.Message("OnTriggerEnter", collider);
        Assert.Equal("123", fired);
        Assert.Equal(0.5f, sense.radius);
        // The fourth entry sets max detect to 5, min detect to 2 and the sense radius to 5.
        check.Message("OnTriggerEnter", collider);
        Assert.Equal((5f, 2f, 5f), (ai.maxDetectDistance, ai.minDetectDistance, sense.radius));

        // After offthis, the component is gone at once and later entries fire nothing new.
        check.offthis();
        check.Message("OnTriggerEnter", collider);
        Assert.Equal("123", fired);
        Assert.Null(ai.GetComponent<CheckForPlayerGun>());
    }

    [Fact]
    public void ArmedPlayerWidensDetectionAtOnce()
    {
        var (check, ai, sense) = Zombie();
        // Any call to trigger1 fails the test, so an armed player must skip the trigger sequence
        // and widen detection on its first entry.
        check.trigger1.AddListener(() => Assert.Fail("an armed player fires no trigger"));
        var player = Player(1, 0);
        player.AddComponent<vShooterManager>().rWeapon = At("Gun", 0, 0, 0, player.transform).AddComponent<vShooterWeapon>();
        check.Message("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal((5f, 2f, 5f), (ai.maxDetectDistance, ai.minDetectDistance, sense.radius));
    }

    [Fact]
    public void AmmoGoesToTheFirstEntryOfThatWeapon()
    {
        var ammo = Player(0, 0).AddComponent<vAmmoManager>();
        ammo.ammos.Add(new vAmmo { weaponName = "HandGun", count = 10 });
        ammo.ammos.Add(new vAmmo { weaponName = "Rifle", count = 20 });
        // There are two Rifle entries, so the test can check that only the first one receives
        // ammo.
        ammo.ammos.Add(new vAmmo { weaponName = "Rifle", count = 5 });
        var pickup = new GameObject("AmmoPickup").AddComponent<AmmoCollect>();
        pickup.weaponName = "Rifle";
        pickup.ammoAmount = 30;
        // The clock runs just over one second before the pickup button is pressed.
        Engine.Run(1.1f);
        pickup.AmmoPickButton();
        // 20 + 30 = 50 on the first Rifle entry. The HandGun's 10 and the second Rifle's 5 stay
        // unchanged.
        Assert.Equal(new[] { 10, 50, 5 }, ammo.ammos.Select(a => a.count));
    }

    [Fact]
    public void FlashLightInHandWhileAimingOnHeadOtherwise()
    {
        var hero = Player(0, 0);
        var input = hero.AddComponent<vShooterMeleeInput>();
        var light = hero.AddComponent<FlashLightScript>();
        light.flashLight = new GameObject("FlashLight");
        light.headBonePosition = At("Head", 0, 1.7f, 0, hero.transform).transform;
        light.HandBonePosition = At("Hand", 0.4f, 1.2f, 0.3f, hero.transform).transform;
        // When not aiming, the light is parented to the head bone.
        Engine.Frame();
        Assert.Same(light.headBonePosition, light.flashLight.transform.parent);
        input.isAiming = true;
        Engine.Frame();
        Assert.Same(light.HandBonePosition, light.flashLight.transform.parent);
        // When aiming, the light moves under the hand bone and sits at its height of 1.2, checked
        // to three decimals.
        Assert.Equal(light.HandBonePosition.position.y, light.flashLight.transform.position.y, 3);
    }

    [Fact]
    public void HandsFollowTheirTargetsWhileIKIsActive()
    {
        var hero = new GameObject("Hero");
        var animator = hero.AddComponent<Animator>();
        var ik = hero.AddComponent<IKControl>();
        ik.ikActive = true;
        ik.lookObj = At("LookTarget", 5, 2, 3).transform;
        ik.rightHandObj = At("RightTarget", 1, 2, 3).transform;
        ik.LeftHandObj = At("LeftTarget", -1, 2, 3).transform;
        // A 90 degree turn about the up axis gives the left hand a rotation with a non-zero y that
        // can be matched.
        ik.LeftHandObj.rotation = Quaternion.AngleAxis(90, Vector3.up);
        Engine.Frame();
        Assert.Equal(1, animator.GetIKPosition(AvatarIKGoal.RightHand).x);
        Assert.Equal(-1, animator.GetIKPosition(AvatarIKGoal.LeftHand).x);
        Assert.Equal(ik.LeftHandObj.rotation.y, animator.GetIKRotation(AvatarIKGoal.LeftHand).y);
        Assert.Equal(1, animator.GetIKRotationWeight(AvatarIKGoal.LeftHand));
        // The log is captured so that an exception thrown while the left target is null would fail
        // the check below.
        var log = GameTests.Capture();
        ik.LeftHandObj = null;
        // The right hand must follow its target to x = 2 even though the left target has been
        // cleared.
        ik.rightHandObj.position = new Vector3(2, 2, 3);
        Engine.Frame();
        Assert.Equal(2, animator.GetIKPosition(AvatarIKGoal.RightHand).x);
        Assert.DoesNotContain("Exception", log.ToString());
        // Turning IK off must drop the position and rotation weights to 0.
        ik.ikActive = false;
        Engine.Frame();
        Assert.Equal(0, animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Assert.Equal(0, animator.GetIKRotationWeight(AvatarIKGoal.LeftHand));
    }

    [Fact]
    public void EmissionColourChangesOverFrames()
    {
        var glow = new GameObject("Beacon").AddComponent<EmisiveColor>();
        // A fresh material starts with no emission colour of its own, so the script's writes are
        // what get measured.
        glow.mat = new Material();
        Engine.Frame();
        var first = glow.mat.GetColor("_EmissionColor");
        Engine.Run(1);
        var later = glow.mat.GetColor("_EmissionColor");
        Assert.NotEqual(first, later);
        // After one second the colour must differ and be dimmer, with a smaller r + g + b sum.
        Assert.True(later.r + later.g + later.b < first.r + first.g + first.b);
    }

    // An enemy at the origin facing +z, its eyes 1.5 up, two walk points and a sound spot behind it.
    static NewEnemyAi Enemy()
    {
        var body = new GameObject("Enemy");
        body.AddComponent<NavMeshAgent>();
        body.AddComponent<Animator>();
        body.AddComponent<SphereCollider>();
        var ai = body.AddComponent<NewEnemyAi>();
        ai.Health = 100;
        ai.VisionCenterPoint = At("Eyes", 0, 1.5f, 0, body.transform).transform;
        // A 45 degree half-angle and a 10 unit radius make the vision cone. Walk1 at z 8 lies
        // inside it, and the noise at z -8 lies behind it.
        ai.MaxAngle = 45;
        ai.MaxRadius = 10;
        ai.WalkPoints = new[] { At("Walk1", 0, 0, 8).transform, At("Walk2", 8, 0, 0).transform };
        ai.heardSoundPosition = At("Noise", 0, 0, -8).transform;
        return ai;
    }

    [Fact]
    public void EnemyPatrolsItsWalkPointsInTurn()
    {
        var ai = Enemy();
        // At x 100 the player is far outside the 10 unit radius, so the enemy never sees it and
        // only patrols.
        ai.Player = Player(100, 0).transform;
        var agent = ai.GetComponent<NavMeshAgent>();
        // At 4.5 seconds the agent has no remaining distance, and by 5.5 seconds it is walking
        // toward Walk1 at z 8.
        Engine.Run(4.5f);
        Assert.Equal(0, agent.remainingDistance);
        Engine.Run(1);
        Assert.Equal(8, agent.destination.z);
        Assert.True(ai.GetComponent<Animator>().GetBool("isWalk"));
        // By 12.5 seconds the body is near z 5 and idle, and by 14 seconds its destination is
        // Walk2 at x 8.
        Engine.Run(7);
        Assert.Equal(5, ai.transform.position.z, 1);
        Assert.True(ai.GetComponent<Animator>().GetBool("isIdle"));
        Engine.Run(1.5f);
        Assert.Equal(8, agent.destination.x);
    }

    [Fact]
    public void EnemyWalksToAHeardSound()
    {
        var ai = Enemy();
        ai.Player = Player(100, 0).transform;
        // The heard flag makes the next frame send the agent to the noise at z -8. After five
        // seconds the flag is cleared and the body is past z -6.
        ai.heardSound = true;
        Engine.Frame();
        Assert.Equal(-8, ai.GetComponent<NavMeshAgent>().destination.z);
        Engine.Run(5);
        Assert.False(ai.heardSound);
        Assert.True(ai.transform.position.z < -6);
    }

    [Fact]
    public void EnemyChasesOnlyAPlayerItCanSee()
    {
        var ai = Enemy();
        // At z -6 the player is directly behind the 45 degree cone, so the enemy does not run.
        var player = Player(0, -6);
        ai.Player = player.transform;
        var animator = ai.GetComponent<Animator>();
        Engine.Run(0.5f);
        Assert.False(animator.GetBool("isRun"));

        player.transform.position = new Vector3(0, 0, 6);
        // The line from the eyes (0, 1.5, 0) to the player (0, 0, 6) passes y 0.75 at z 3. That is
        // 0.25 from the wall's centre, inside its radius of 1, so sight is blocked.
        var wall = At("Wall", 0, 1, 3);
        wall.AddComponent<SphereCollider>().radius = 1;
        Engine.Run(0.5f);
        Assert.False(animator.GetBool("isRun"));

        // Once the wall is gone, one frame is enough to start the chase toward z 6.
        Object.Destroy(wall);
        Engine.Frame();
        Assert.True(animator.GetBool("isRun"));
        Assert.Equal(6, ai.GetComponent<NavMeshAgent>().destination.z);
    }

    [Fact]
    public void EnemyAttacksWithinReach()
    {
        var ai = Enemy();
        // A player 0.8 ahead is within reach, so the enemy attacks with its agent disabled.
        ai.Player = Player(0, 0.8f).transform;
        Engine.Frame();
        Assert.True(ai.GetComponent<Animator>().GetBool("isAttack"));
        Assert.False(ai.GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void DamageToZeroRunsOnDeathAndStopsTheAgent()
    {
        var ai = Enemy();
        ai.Player = Player(100, 0).transform;
        int deaths = 0;
        ai.OnDeath.AddListener(() => deaths++);
        Engine.Frame();
        // Sixty damage leaves 40 of the 100 health, and the next 40 reaches zero, firing OnDeath
        // exactly once.
        ai.Damage(60);
        Assert.Equal(0, deaths);
        ai.Damage(40);
        Assert.Equal(1, deaths);
        Assert.False(ai.GetComponent<NavMeshAgent>().enabled);
        Assert.False(ai.GetComponent<Animator>().enabled);
    }
}
