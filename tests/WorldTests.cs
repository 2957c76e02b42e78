/*
 * Runs the game scene through the engine host and checks the city around the player: block cells,
 * wrecked buildings and cars, bot spawners and the bot controller, traffic and cop cars, patrol
 * waypoints, the attack car and the helicopter. Each test calls Play, places or moves objects,
 * advances the host clock with Frame or Step, and asserts on the objects it then finds. Seeding
 * Random before Play or before a Damage call pins the random branch the code takes. The helpers
 * map blocks to grid cells, build the expected cell sets, spawn traffic prefabs and measure turns
 * between rotations.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Logic.Inventory.Items;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The city around the run in the game scene: blocks, destruction, bots, traffic, police and air attacks.</summary>
public class WorldTests : GameTest
{
    /// <summary>
    /// Both read Instance on each use, so after a Load they point at the new scene's controller and
    /// player.
    /// </summary>
    static GameController Gc => GameController.Instance;
    static playerController Pl => playerController.Instance;
    // Open ground east of the first blocks, yet within the cars' 300 units of the player.
    static readonly Vector3 Lot = new Vector3(250, 0, 0);

    /// <summary>The game scene after the tutorial has been seen once.</summary>
    static void Play()
    {
        PlayerPrefs.SetInt("tutor", 1);
        Load(2);
    }

    /// <summary>
    /// The target is absolute: the player is moved by its offset from the current position, and the
    /// move goes through the CharacterController rather than setting the transform.
    /// </summary>
    static void MovePlayer(Vector3 to) => Pl.GetComponent<CharacterController>().Move(to - Pl.transform.position);

    /// <summary>A car of a block's traffic (0 plain, 2 cop); it moves 4 units to its right at Start.</summary>
    static aiPasiveCar Car(int kind, Vector3 at) =>
        Object.Instantiate(Object.FindObjectOfType<GenerationBlock>().carPasive[kind], at, Quaternion.identity).GetComponent<aiPasiveCar>();

    /// <summary>
    /// Dividing each block's x and z by 130 and rounding gives its cell, so a block at (130, 0,
    /// -130) is (1, -1). Sorting by x, then z, makes the array comparable with Square whatever
    /// order the blocks are found in.
    /// </summary>
    static (int, int)[] Cells() => Object.FindObjectsOfType<GenerationBlock>()
        .Select(b => (Mathf.RoundToInt(b.transform.position.x / 130), Mathf.RoundToInt(b.transform.position.z / 130))).OrderBy(c => c).ToArray();

    /// <summary>
    /// Cells run from x -1 to east and from z -1 to 1, so Square(1) is the 3x3 around (0, 0) and
    /// Square(2) is 12 cells. With x as the outer loop, the order already matches the sort in
    /// Cells.
    /// </summary>
    static (int, int)[] Square(int east) => (from x in Enumerable.Range(-1, east + 2) from z in Enumerable.Range(-1, 3) select (x, z)).ToArray();

    [Fact]
    public void EnteringBlockSpawnsMissingNeighboursBlocksFillTrafficAndGoWhenFar()
    {
        Random.InitState(1); // some new cars crash into each other
        Play();
        // At load the blocks fill exactly the 3x3 cells around the origin.
        Assert.Equal(Square(1), Cells());
        EngineHost.Step(3.2f);
        // Cars that crash right after spawning are taken off their block's count, which refills.
        Assert.All(Object.FindObjectsOfType<GenerationBlock>(), b =>
        {
            Assert.InRange(b.spawnedCars, 1, Gc.levelStats.maxCars);
            Assert.Equal(Object.FindObjectsOfType<aiPasiveCar>().Count(c => c.generator == b), b.spawnedCars);
        });

        // Moving 130 east puts the player in cell (1, 0). After one frame the column at x 2 has
        // been added, while the column at x -1 is still there.
        MovePlayer(new Vector3(130, 0, 0));
        EngineHost.Frame(1f / 30f);
        Assert.Equal(Square(2), Cells());

        // At 1000 units away, every block is gone within 7.1 s.
        MovePlayer(new Vector3(1000, 0, 0));
        EngineHost.Step(7.1f, 10);
        Assert.Empty(Cells());
        Assert.Null(GameObject.Find("Block"));
    }

    [Fact]
    public void DestroyedBuildingCountsScoresSpawnsChasersOrCoinsAndSinksAway()
    {
        Play();
        var houses = GameObject.Find("Block").GetComponentsInChildren<build>().Where(b => b.type == ObjectType.Building).ToArray();
        MovePlayer(houses[0].transform.position + new Vector3(14, 0, 14)); // its chasers stay within reach
        Gc.maxChasers = 6;
        houses[0].Damage(2);
        Assert.Equal(0, Gc.levelStats.buildings); // a building always starts with 3 health
        Random.InitState(2); // first value under 0.5: chasers
        houses[0].Damage(1);
        // Keeps the chasers from the first destroyed building, to check later which of them were
        // dropped.
        var first = Gc.chasersList.ToArray();
        Random.InitState(1); // first value over 0.5: coins
        houses[1].Damage(3);
        Vector3 coins = houses[1].transform.position + Vector3.up * 2;
        Random.InitState(2);
        houses[2].Damage(3);
        houses[2].Damage(3); // a ruin counts no more
        EngineHost.Frame(1f / 30f);

        // Three buildings at 750 points is 250 each; the two extra hits on the ruin added nothing.
        Assert.Equal(3, Gc.levelStats.buildings);
        Assert.Equal(750, Gc.score);
        Assert.Equal(2, Object.FindObjectsOfType<coin>().Count(c => c.transform.position == coins));
        Assert.Equal(4, first.Length);
        // The first and third buildings each brought 4 chasers, 8 in all, against a cap of 6. The
        // list keeps 6, beginning with first[2] and first[3], and the two oldest, first[0] and
        // first[1], no longer exist.
        Assert.Equal(6, Gc.chasersList.Count);
        Assert.Equal(first.Skip(2), Gc.chasersList.Take(2));
        Assert.False(first[0] || first[1]);

        // The coin point is read before the building goes, since it is still read after the
        // building is destroyed.
        Transform coinPos = houses[0].coinPos;
        Quaternion upright = houses[0].transform.rotation;
        double shake = 0;
        // 65 frames of 0.1 s give 6.5 s of sinking, while tracking the largest tilt seen.
        for (int i = 0; i < 65; i++)
        {
            EngineHost.Frame(0.1f);
            shake = System.Math.Max(shake, Turn(upright, houses[0].transform.rotation));
        }
        Assert.True(houses[0] && houses[0].transform.position.y < -90);
        Assert.True(shake < 1); // it shakes by a tenth of a degree
        EngineHost.Step(0.4f, 10);
        Assert.False(houses[0]);
        Assert.InRange(coinPos.position.y, 1f, 3f); // its coin was left on the ground
    }

    [Fact]
    public void WreckedCarFallsAndCountsAndSolidObjectFallsAsPlainObject()
    {
        Play();
        var car = Car(0, Lot);
        var hydrant = GameObject.Find("Hydrant").GetComponent<build>();
        EngineHost.Frame(1f / 30f);
        // The baselines are taken after a frame, so the car's own Start has run.
        int cars = Gc.levelStats.cars, score = Gc.score;
        car.GetComponent<build>().Damage(1);
        hydrant.Damage(2);
        // Only the car counts, and only it scores: 500 points for one wreck, with nothing for the
        // hydrant.
        Assert.Equal(cars + 1, Gc.levelStats.cars);
        Assert.Equal(score + 500, Gc.score);
        Vector3 at = car.transform.position;
        EngineHost.Step(2.1f);

        Assert.True(car.isDestroyed);
        // The wreck keeps its place even though gravity is on and nothing is constrained.
        Assert.Equal(at, car.transform.position);
        var body = car.GetComponent<Rigidbody>();
        Assert.True(body.useGravity);
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Assert.Equal(ObjectType.Object, hydrant.type);
        Assert.False(hydrant);
    }

    [Fact]
    public void SpawnersAt30To50UnitsSpawnLeastFilledTypesAndRemoveFarBots()
    {
        Play();
        EngineHost.Step(2.6f);
        var spawners = Object.FindObjectsOfType<SpawnBot>();
        foreach (var s in spawners)
        {
            float d = (s.transform.position - Pl.transform.position).magnitude;
            // A spawner holds a bot exactly when it is at least 30 and under 50 units from the
            // player.
            Assert.Equal(d >= 30 && d < 50, s.bot != null);
        }
        Assert.Equal(new[] { 2, 1, 1 }, BotController.Instance.botsByType.Select(b => b.botsActiveList.Count));

        var dead = spawners.First(s => s.bot).bot.GetComponent<aiChaser>();
        dead.Health = 0;
        EngineHost.Frame(1f / 30f);
        Assert.Single(Object.FindObjectOfType<Scream>().sounds, s => s.activeSelf);
        MovePlayer(dead.transform.position.normalized * -50); // over 70 units from it
        EngineHost.Step(2.6f);
        Assert.False(dead); // long before its corpse's 10 s
    }

    [Fact]
    public void BotControllerFillsTypesByRateLeastFilledFirstAndRefillsFreedPlaces()
    {
        Play();
        var bc = BotController.Instance;
        aiChaser Next() => bc.CreateBot(Pl.transform.position + Vector3.right * 5).GetComponent<aiChaser>();
        // The needs split 12 bots as 6, 3 and 3.
        Assert.Equal(new[] { 6, 3, 3 }, bc.botsByType.Select(b => b.neededBots));
        var bots = Enumerable.Range(0, 12).Select(i => Next()).ToList();
        // The first letter of each created bot's type repeats every six bots, in line with the
        // 6:3:3 split.
        Assert.Equal("CPDCCPDCCPDC", string.Concat(bots.Select(b => b.type.ToString()[0])));
        EngineHost.Frame(1f / 30f);

        bots[1].Health = 0; // a policeman dies: his place is freed at once
        Assert.Equal(BotType.POLICEMAN, Next().type);
        Object.Destroy(bots[2].gameObject); // a dog gone otherwise: its place is found once every type is full
        EngineHost.Frame(1f / 30f);
        Assert.Equal(BotType.DOG, Next().type);
    }

    [Fact]
    public void PassiveCarQueuesBehindCarInItsTriggerAndDrivesOnWhenItLeaves()
    {
        Play();
        var back = Car(0, Lot);
        var front = Car(0, Lot + Vector3.forward * 5);
        front.speed = 0; // parked
        EngineHost.Step(1f);
        // The back car has reached the front one and is held in its trigger; its position a second
        // later must be the same.
        Vector3 at = back.transform.position;
        EngineHost.Step(1f);
        Assert.True(back.stopped);
        Assert.Equal(at, back.transform.position);

        front.speed = 10;
        EngineHost.Step(1.5f);
        Assert.False(back.stopped);
        // Within 1.5 s of the front car leaving, the back car has moved more than 4 units forward.
        Assert.True(back.transform.position.z > at.z + 4);
    }

    [Fact]
    public void CarCrashWrecksCarButRemovesOneSpawnedUnderTwoSecondsAgo()
    {
        Play();
        var old = Car(0, Lot);
        EngineHost.Step(2.1f);
        // The fresh car is spawned 3 units to the old car's left, after the old car's 2 s.
        var fresh = Car(0, old.transform.position + Vector3.right * -3); // after its Start, against the old car's flank
        EngineHost.Step(0.1f);

        // The older car is wrecked and stays in the scene; the one spawned under 2 s earlier is
        // removed instead.
        Assert.True(old.isDestroyed);
        Assert.True(old);
        Assert.False(fresh);
    }

    [Fact]
    public void CopCarWithinPoliceChaseDistanceTurnsChaser()
    {
        Play();
        var cop = Car(2, new Vector3(-4, 0, -10)); // 10 units from the player after its Start, under the 15
        var plain = Car(0, new Vector3(-4, 0, 10));
        EngineHost.Frame(1f / 30f);
        Vector3 at = cop.transform.position;
        EngineHost.Step(0.5f);

        // Turning chaser adds an aiChaser, sets the car's health to 5000 and stops it where it
        // was.
        Assert.True(cop.isCop && cop.inChase);
        Assert.NotNull(cop.GetComponent<aiChaser>());
        Assert.Equal(5000, cop.GetComponent<build>().health);
        Assert.Equal(at, cop.transform.position);
        Assert.False(plain.isCop || plain.inChase);
    }

    [Fact]
    public async Task PatrolSpawnerRefillsUpToThreeCarsThatKeepToWaypointLines()
    {
        Play();
        Object.Destroy(BotController.Instance.gameObject); // no bots to hunt the player meanwhile
        MovePlayer(new Vector3(0, 0, 30)); // 67 units from the spawner and from every waypoint
        var turns = 0;
        var target = new Dictionary<CarMove, GameObject>();
        // renderedFrameCount counts frames since the host reset, so untilFrame is an absolute
        // frame number. Run(300) then Run(400) adds 100 frames of 1/30 s.
        void Run(int untilFrame)
        {
            while (Time.renderedFrameCount < untilFrame)
            {
                EngineHost.Frame(1f / 30f);
                foreach (var car in Object.FindObjectsOfType<CarMove>())
                {
                    // When a car's waypoint changes from one that still exists, the old and new
                    // points must differ and share x or z. Each leg then runs along one axis, and
                    // each change counts as a turn.
                    if (target.TryGetValue(car, out var last) && last && last != car.WpCur)
                    {
                        Vector3 a = last.transform.position, b = car.WpCur.transform.position;
                        Assert.True(a != b && (a.x == b.x || a.z == b.z));
                        turns++;
                    }
                    target[car] = car.WpCur;
                }
            }
        }
        Run(300);
        // After 300 frames (10 s) the spawner has three cars.
        Assert.Equal(3, Object.FindObjectsOfType<CarMove>().Length);
        Run(400);
        var cars = Object.FindObjectsOfType<CarMove>();
        Assert.Equal(3, cars.Length);
        // With one car destroyed, the spawner is back to three by frame 500.
        Object.Destroy(cars[1].gameObject);
        Run(500);
        Assert.Equal(3, Object.FindObjectsOfType<CarMove>().Length);
        Assert.True(turns >= 3);

        // Over 10 units from every waypoint, a car takes the nearest; one on no line with it stays.
        var lone = new GameObject("WP4") { tag = "WP" };
        lone.transform.position = new Vector3(20, 0, 45);
        // The stray starts 15 units from the lone waypoint, on the same z line, and more than 10
        // units from every other waypoint.
        var stray = Object.Instantiate(Object.FindObjectOfType<SpawnCar>().car, new Vector3(35, 0, 45), Quaternion.identity).GetComponent<CarMove>();
        // The frames run on a worker task raced against a 10 s delay, so a search that never ends
        // fails the assertion instead of blocking the test.
        var run = Task.Run(() => Run(600));
        Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000))); // no endless search
        await run;
        Assert.Same(lone, stray.WpCur);
    }

    [Fact]
    public void AttackCarAndHelicopterFireOnTheirReloadAndHelicopterLeavesWhenFar()
    {
        Random.InitState(11); // the first block's 15% attack car comes up
        Play();
        var car = Object.FindObjectOfType<aiCar>();
        // Only rockets within 1 unit of the car are counted, so a rocket counts just after launch.
        int Rockets() => Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Rocket(Clone)" && (r.transform.position - car.transform.position).magnitude < 1);
        // No rocket by 2.9 s, then one by 3.1 s.
        EngineHost.Step(2.9f, 20);
        Assert.Equal(0, Rockets());
        EngineHost.Step(0.2f, 20);
        Assert.Equal(1, Rockets());
        Assert.True(car.distance <= car.distanceMax); // closed in, then stopped
        EngineHost.Step(3.1f, 20);
        Assert.Equal(1, Rockets()); // the first gone 3 s after launch, the next one out

        var chopper = GameObject.Find("Enemies").GetComponentInChildren<AiHelicopter>(); // spawned at 5 s
        EngineHost.Step(2f, 20);
        Transform bullet = Object.FindObjectOfType<heliBullet>().transform, rotor = chopper.GetComponentInChildren<heli>().transform,
            coin = GameObject.Find("Coin").transform;
        Vector3 from = bullet.position, aim = (Pl.transform.position - from).normalized;
        Quaternion spun = rotor.localRotation, turned = coin.localRotation;
        // One 0.05 s frame gives 5 units for the bullet, 100 degrees for the rotor and 4 for the
        // coin.
        EngineHost.Frame(0.05f);
        Assert.True((bullet.position - from - aim * 5).magnitude < 0.01f); // 100 units a second at the player
        // Assert.Equal with precision 1 compares the angles rounded to one decimal.
        Assert.Equal(100, Turn(spun, rotor.localRotation), 1); // 2000 degrees a second
        Assert.Equal(4, Turn(turned, coin.localRotation), 1); // 80 degrees a second
        EngineHost.Step(2.2f, 20);
        Assert.False(chopper); // flew past and over 200 units away
    }

    [Fact]
    public void AttackCarHaltedByBothDiagonalsDrivesOnOnceTheWayIsClear()
    {
        Play();
        // The attack car from the block's prefab is placed with 2-unit boxes ahead and on both
        // forward diagonals.
        var car = Object.Instantiate(Object.FindObjectOfType<GenerationBlock>().carBot[0], Lot, Quaternion.identity);
        var blocks = new[] { new Vector3(0, 0, 4), new Vector3(3, 0, 3), new Vector3(-3, 0, 3) }.Select(at =>
        {
            var block = new GameObject("Obstacle").AddComponent<BoxCollider>();
            block.size = Vector3.one * 2;
            block.transform.position = Lot + at;
            return block.gameObject;
        }).ToArray();
        EngineHost.Frame(1f / 30f);
        Vector3 halted = car.transform.position;
        EngineHost.Frame(1f / 30f);
        // A frame later the car has not moved.
        Assert.Equal(halted, car.transform.position);

        foreach (var block in blocks)
            Object.Destroy(block);
        EngineHost.Step(0.5f);
        // Within 0.5 s of the boxes going, the car has covered more than 5 units.
        Assert.True((car.transform.position - halted).magnitude > 5);
    }

    /// <summary>
    /// Turn gives the angle between the two forward vectors in degrees, so a roll about forward
    /// reads 0. Clamping the dot product at 1 keeps rounding from giving Acos a NaN. A 90 degree
    /// yaw gives a dot of 0, Acos of π/2, and 90.
    /// </summary>
    static double Turn(Quaternion a, Quaternion b)
    {
        Vector3 f = a * Vector3.forward, g = b * Vector3.forward;
        return System.Math.Acos(System.Math.Min(1, f.x * g.x + f.y * g.y + f.z * g.z)) * 180 / System.Math.PI;
    }
}
