/*
 * These tests check the game's rules end to end: listener dispatch on the event singleton,
 * cross-references between the JSON data tables, the daily counter reset done when a save is
 * loaded, and ball and opponent behaviour in a running scene. Most tests first call Launch.Start,
 * which clears the manager singletons, seeds Random, loads the scene on a fresh save folder and
 * runs one frame. They then drive time with Engine.Step and Engine.Run and read the results back
 * from GameManager and the scene objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventManagerTests
{
    [Fact]
    public void HandlerGetsNameAndValuesUntilRemoved()
    {
        // Clearing the singletons first means Instance builds a new EventManager, so listeners
        // left by earlier tests cannot add entries to seen.
        Launch.ResetManagers();
        var seen = new List<string>();
        System.Action<string, bool> handler = (key, b) => seen.Add(key + ":" + b);
        EventManager events = BaseManager<EventManager>.Instance;
        events.AddEventListener<bool>("A", handler);
        events.AddEventListener<bool, int>("B", (key, b, n) => seen.Add(key + ":" + b + ":" + n));
        events.DispatchEvent("A", true);
        events.DispatchEvent("B", false, 3);
        // A dispatch to a name with no listener must add nothing and must not throw.
        events.DispatchEvent("Nobody", true);
        events.RemoveListener<bool>("A", handler);
        // After removal, this dispatch must leave seen unchanged, so only the two earlier calls
        // appear.
        events.DispatchEvent("A", false);
        Assert.Equal(new[] { "A:True", "B:False:3" }, seen);
    }
}

public class DataTests
{
    static T Load<T>(string name)
    {
        // The tables are read as copied files under the test output's Resources folder, not
        // through Unity's resource loading.
        return JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", name + ".json")));
    }

    [Fact]
    public void StagesRolesAndPrizesReferToEachOther()
    {
        Stages stages = Load<Stages>("Stage");
        RoleInfoList roles = Load<RoleInfoList>("Roles");
        int buffCount = System.Enum.GetValues(typeof(BuffType)).Length;
        Assert.Equal(buffCount, Load<Buffs>("Buffs").buffList.Length);
        Assert.Equal(31, Load<GrowthList>("Growth").growth.Length);
        // Each chapter must hold exactly the scene IDs 1 to 10, once each.
        foreach (var chapter in stages.stageList.GroupBy(s => s.ChapterID))
            Assert.Equal(Enumerable.Range(1, 10), chapter.Select(s => s.SceneID).OrderBy(i => i));
        int hairs = Load<HairList>("Hair").hairs.Length, balls = Load<BallList>("Ball").balls.Length;
        foreach (StageInfo s in stages.stageList)
        {
            Assert.Contains(roles.roles, r => r.Team == s.Team);
            Assert.Equal(buffCount, s.buffs.Length);
            // A Prize of 2000 or more is read as a ball index of Prize − 2000, and a lower one as
            // a hair index of Prize − 1000. For example, 2003 must be below the ball count, and
            // 1005 below the hair count.
            Assert.True(s.Prize >= 2000 ? s.Prize - 2000 < balls : s.Prize - 1000 < hairs);
        }
        // Across all chapters, the tenth scenes must give exactly two distinct prizes.
        Assert.Equal(2, stages.stageList.Where(s => s.SceneID == 10).Select(s => s.Prize).Distinct().Count());
        ShirtInfo[] shirts = Load<ShirtList>("Shirt").shirts;
        foreach (RoleInfo r in roles.roles.Append(roles.player))
        {
            Assert.Equal(buffCount, r.Buff.Length);
            // Only roles on the "玩家队" team skip the check that their shirt belongs to their own
            // team.
            Assert.True(r.Team == "玩家队" || shirts[r.Shirt].TeamName == r.Team);
        }
        Assert.Contains(roles.roles, r => r.Team == "玩家队");
        Task[] tasks = Load<TaskList>("Task").tasks;
        // Task IDs must run 1, 2, 3… in file order with no gaps.
        Assert.Equal(Enumerable.Range(1, tasks.Length), tasks.Select(t => t.ID));
        Assert.All(tasks.Take(5), t => Assert.Equal(1, t.Tab));
    }
}

public class DailyResetTests
{
    /// <summary>A day runs from 05:00 to 05:00: a save stamped before the last 05:00 is a new day.</summary>
    [Fact]
    public void LoadGameResetsDailyCountersOnlyAfterFiveOClock()
    {
        GameManager manager = Launch.Start();
        System.DateTime now = System.DateTime.Now;
        // At 03:00 on day D the boundary is 05:00 on D−1, and at 06:00 it is 05:00 on D. A stamp
        // one minute before the boundary must reset the counters, and one second after it must
        // not.
        System.DateTime boundary = (now.Hour < 5 ? now.AddDays(-1) : now).Date.AddHours(5);
        foreach (var (stamp, reset) in new[] { (boundary.AddMinutes(-1), true), (boundary.AddSeconds(1), false) })
        {
            GameStatus s = manager.gameStatus;
            s.PassScenePerDay = s.GoalNumPerDay = s.VideoNumPerDay = 4;
            s.Tasks[0] = 2;
            s.GoalNumTotal = 9;
            (s.Year, s.Month, s.Day, s.Hour, s.Minute, s.Second) = (stamp.Year, stamp.Month, stamp.Day, stamp.Hour, stamp.Minute, stamp.Second);
            // The status is written straight to the save file so that LoadGame reads the edited
            // stamp and counters.
            File.WriteAllText(Application.persistentDataPath + "/GameStatus.json", JsonUtility.ToJson(s));
            manager.LoadGame();
            // On a reset the three daily counters drop to 0 and Tasks[0] drops from 2 to 1.
            // Otherwise everything keeps its written value, and the running total GoalNumTotal
            // stays at 9 either way.
            Assert.Equal(reset ? (0, 0, 0, 1) : (4, 4, 4, 2), (manager.gameStatus.PassScenePerDay, manager.gameStatus.GoalNumPerDay, manager.gameStatus.VideoNumPerDay, manager.gameStatus.Tasks[0]));
            Assert.Equal(9, manager.gameStatus.GoalNumTotal);
        }
    }
}

public class ShotTests
{
    static Ball Shot(GameManager manager, int status)
    {
        Ball ball = manager.CreateBall(new Vector3(0, 0, 2), BallType.Normal);
        ball.PlayerShoot(status, 20, 10, 4);
        return ball;
    }

    [Fact]
    public void PlayerShotGoesToGoalTurnedByRunAndSlowsToItsFloor()
    {
        GameManager manager = Launch.Start();
        // Status 1 bends the shot left, 5 bends it right and 0 sends it straight.
        Ball left = Shot(manager, 1), straight = Shot(manager, 0), right = Shot(manager, 5);
        Assert.True(left.velocity.x < 0 && right.velocity.x > 0 && straight.velocity.x == 0);
        Assert.True(straight.velocity.z > 0 && !straight.IsReady());
        Engine.Step();
        // The shot starts at 20. After one frame it is 16, and by 0.1 s it rests at its floor of
        // 10.
        Assert.Equal(16, straight.speed, 3);
        Engine.Run(0.1f);
        Assert.Equal(10, straight.speed, 3);
        Ball incoming = manager.CreateBall(new Vector3(5, 0, 5), BallType.Normal);
        incoming.SetVelocity(new Vector3(0, 0, -1), 15, 3, 0);
        Assert.True(incoming.IsReady());
        Engine.Run(1);
        // Unity's overloaded bool test is false for a destroyed object, so the incoming ball must
        // be gone within a second.
        Assert.False(incoming);
    }

    [Fact]
    public void OpponentTakesOnlyForwardHitsAndFliesOffWhenOutOfBlood()
    {
        GameManager manager = Launch.Start();
        Engine.Run(1);
        // The third child of Opponents is taken after one second of play.
        Role back = GameObject.Find("Opponents").transform.GetChild(2).GetComponent<Role>();
        back.Damage(100, new Vector3(0, 0, -1));
        Engine.Run(0.5f);
        // A hit from behind must leave it in place at z ≈ 15, and a hit from the front must count
        // a kill and throw it above y = 1.
        Assert.Equal(15, back.transform.position.z, 1);
        int kills = manager.gameStatus.KillTotal;
        back.Damage(100, new Vector3(0, 0, 1));
        Engine.Run(0.5f);
        Assert.Equal(kills + 1, manager.gameStatus.KillTotal);
        Assert.True(back.transform.position.y > 1);
        Engine.Run(3);
        Assert.Equal(0, back.transform.position.y, 1);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FireBallSkillTurnsKicksIntoFireBallsForFiveSeconds()
    {
        GameManager first = Launch.Start();
        first.gameStatus.Skill = UniqueSkill.FireBall;
        first.gameStatus.ChapterBuffs.Add(BuffType.FullPower);
        first.SaveGame();
        // The second launch reads the saved skill and buff back from the same folder. The 4.5 s
        // wait after pressing start lets the match begin before Fire triggers the skill.
        GameManager manager = Launch.Again();
        new GameConsole().Run("click StartPanel/StartButton");
        Engine.Run(4.5f);
        manager.player.Fire();
        Assert.True(manager.player.playerProperty.doingUniqueSkill);
        float fastest = 0;
        for (int i = 0; i < 100; i++)
        {
            Engine.Step();
            foreach (Transform b in GameObject.Find("Balls").transform)
                if (b.GetComponent<Ball>().type == BallType.Fire)
                    fastest = Mathf.Max(fastest, b.GetComponent<Ball>().speed);
        }
        Growth level = manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel];
        // The expected kick is the base growth speed scaled by shootSpeedUp, plus the current
        // level's speed, plus the shirt bonus. A fire ball must reach 1.2 times that.
        float kick = manager.growthList.growth[0].MaxShootSpeed * manager.player.playerProperty.shootSpeedUp + level.MaxShootSpeed + manager.shirtStrength;
        Assert.Equal(kick * 1.2f, fastest, 3);
        // The skill must be over by this point.
        Engine.Run(3.1f);
        Assert.False(manager.player.playerProperty.doingUniqueSkill);
    }
}
