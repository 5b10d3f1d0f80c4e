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
        Launch.ResetManagers();
        var seen = new List<string>();
        System.Action<string, bool> handler = (key, b) => seen.Add(key + ":" + b);
        EventManager events = BaseManager<EventManager>.Instance;
        events.AddEventListener<bool>("A", handler);
        events.AddEventListener<bool, int>("B", (key, b, n) => seen.Add(key + ":" + b + ":" + n));
        events.DispatchEvent("A", true);
        events.DispatchEvent("B", false, 3);
        events.DispatchEvent("Nobody", true);
        events.RemoveListener<bool>("A", handler);
        events.DispatchEvent("A", false);
        Assert.Equal(new[] { "A:True", "B:False:3" }, seen);
    }
}

public class DataTests
{
    static T Load<T>(string name)
    {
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
        foreach (var chapter in stages.stageList.GroupBy(s => s.ChapterID))
            Assert.Equal(Enumerable.Range(1, 10), chapter.Select(s => s.SceneID).OrderBy(i => i));
        int hairs = Load<HairList>("Hair").hairs.Length, balls = Load<BallList>("Ball").balls.Length;
        foreach (StageInfo s in stages.stageList)
        {
            Assert.Contains(roles.roles, r => r.Team == s.Team);
            Assert.Equal(buffCount, s.buffs.Length);
            Assert.True(s.Prize >= 2000 ? s.Prize - 2000 < balls : s.Prize - 1000 < hairs);
        }
        foreach (RoleInfo r in roles.roles.Append(roles.player))
            Assert.Equal(buffCount, r.Buff.Length);
        Assert.Contains(roles.roles, r => r.Team == "玩家队");
        Task[] tasks = Load<TaskList>("Task").tasks;
        Assert.Equal(Enumerable.Range(1, tasks.Length), tasks.Select(t => t.ID));
        Assert.All(tasks.Take(5), t => Assert.Equal(1, t.Tab));
    }
}
