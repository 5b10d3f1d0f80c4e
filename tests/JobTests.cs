/*
 * Each test drives the game through one GameConsole with text commands (wait, axis, click, toggle,
 * pause, resume) and finds scene objects by slash-separated paths. It checks both the live
 * GameManager and the GameStatus.json file on disk. Launch.Start gives a fresh game, and Saved
 * edits and saves the first game's status, then returns a second launch. Most tests end by
 * requiring Engine.ExceptionCount to be 0, so a script error logged anywhere fails them even when
 * every other assertion passes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test a job (shared JOBS.md), driven through the start's scene and console.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for each Fact, so each test gets its own console.
    /// </summary>
    readonly GameConsole console = new GameConsole();

    void Run(params string[] commands)
    {
        // A reply containing 找不到 fails the test, so a mistyped path or command stops the test at
        // that step rather than at some later assertion.
        foreach (string c in commands)
            Assert.DoesNotContain("找不到", console.Run(c));
    }

    static bool Shown(string path)
    {
        GameObject g = GameConsole.Find(path);
        // An object that is inactive itself, or that sits under an inactive parent, counts as not
        // shown, as does a path that finds nothing.
        return g != null && g.activeInHierarchy;
    }

    /// <summary>A second launch on a save changed by the test, showing the start screen.</summary>
    static GameManager Saved(System.Action<GameStatus> change, bool noAd = false)
    {
        GameManager first = Launch.Start();
        // The change runs on the first game's live status before SaveGame writes it, so the second
        // launch loads the edited save; noAd applies only to that second launch.
        change(first.gameStatus);
        first.SaveGame();
        return Launch.Again(noAd);
    }

    static GameStatus SaveFile()
    {
        // Reading the file rather than manager.gameStatus proves that the values were actually
        // written to disk.
        return JsonUtility.FromJson<GameStatus>(File.ReadAllText(Application.persistentDataPath + "/GameStatus.json"));
    }

    [Fact]
    public void LaunchCreatesSaveAndStartsMatchThenShowsStartScreen()
    {
        GameManager manager = Launch.Start();
        GameStatus save = SaveFile();
        // A first launch writes a save at chapter 1, scene 1, with 0 gold, and after 4 s it is
        // already in a match rather than on the start screen.
        Assert.Equal((1, 1, 0), (save.ChapterID, save.SceneID, save.Gold));
        Run("wait 4");
        Assert.True(Shown("PlayPanel"));
        Assert.False(Shown("StartPanel"));

        // Only the second launch shows the start panel, whose board reflects the saved chapter 1,
        // scene 1 and 0 gold.
        manager = Launch.Again();
        Assert.True(Shown("StartPanel"));
        Assert.Equal("第1章 第1关 初出茅庐", Launch.Text("StartPanel/board/Text"));
        Assert.Equal("日本", Launch.Text("StartPanel/board/Text2"));
        Assert.Equal("0", Launch.Text("StartPanel/jinbi/Text"));
        Assert.Contains("[星星-当前]", GameConsole.Show("StartPanel/board"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void MatchServesKicksScoresAndEndsWhenTimeIsUp()
    {
        GameManager manager = Launch.Start();
        // The 4.5 s wait lets the match begin; then axis -1 held for 0.5 s moves the player to
        // negative x.
        Run("wait 4.5", "axis -1", "wait 0.5");
        Assert.True(manager.player.transform.position.x < 0);
        // After 15 s with no input, at least one goal and one kill have happened and the match
        // clock has dropped below 75; another 75 s runs it out and swaps the play panel for the
        // result panel.
        Run("axis 0", "wait 15");
        Assert.True(manager.goalNumber > 0);
        Assert.True(manager.gameStatus.KillTotal > 0);
        Assert.True(manager.time < 75);
        Run("wait 75");
        Assert.True(Shown("ResultPanel"));
        Assert.False(Shown("PlayPanel"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void WinPaysCoinsOffersBuffsAndSavesNextStage()
    {
        GameManager manager = Launch.Start();
        // With no input, a 95 s wait ends the match on the jiangli reward panel showing 10%.
        Run("wait 95");
        Assert.True(Shown("ResultPanel/jiangli"));
        Assert.Equal("10%", Launch.Text("ResultPanel/jiangli/Text1"));
        Run("click ResultPanel/jiangli/Button", "wait 0.5");
        // Starting from a fresh save's 0 gold, the reward click pays 500.
        Assert.Equal(500, manager.gameStatus.Gold);
        // The card's type is read before the click so that the saved ChapterBuffs can be compared
        // with exactly that card.
        BuffType offered = GameConsole.Find("ResultPanel/skill/BuffCard1").GetComponent<BuffCard>().type;
        Run("click ResultPanel/skill/BuffCard1", "wait 0.5");
        GameStatus save = SaveFile();
        // Picking the buff saves SceneID 1 → 2 and leaves the picked card as the only chapter
        // buff.
        Assert.Equal((1, 2), (save.ChapterID, save.SceneID));
        Assert.Equal(new[] { offered }, save.ChapterBuffs);
        Assert.Equal("第1章 第2关 小试牛刀", Launch.Text("StartPanel/board/Text"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ChapterEndOffersItsPrizeAndNoBuffs()
    {
        // Winning scene 10 of chapter 1 advances the save to chapter 2, scene 1, and claiming its
        // prize sets Hairs[2] to 2; the buff panel stays hidden.
        GameManager manager = Saved(s => s.SceneID = 10);
        Run("click StartPanel/StartButton", "wait 95");
        Assert.Equal("莫西干", Launch.Text("ResultPanel/jinduPrize/Text"));
        Run("click ResultPanel/jinduPrize/Button1", "click ResultPanel/jiangli/Button1");
        Assert.False(Shown("ResultPanel/skill"));
        GameStatus save = SaveFile();
        Assert.Equal((2, 1, 2), (save.ChapterID, save.SceneID, save.Hairs[2]));

        // Chapter 2's scene 10 prize instead sets Balls[1] to 2.
        manager = Saved(s => { s.ChapterID = 2; s.SceneID = 10; });
        Run("click StartPanel/StartButton", "wait 95");
        Assert.Equal("火焰足球", Launch.Text("ResultPanel/jinduPrize/Text"));
        Run("click ResultPanel/jinduPrize/Button1");
        Assert.Equal(2, manager.gameStatus.Balls[1]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void LossRevivesByVideoOrEndsInSummary()
    {
        GameManager manager = Launch.Start();
        Run("wait 4");
        // Setting the clock to 0.01 s and waiting 0.1 s runs it out and shows the bushi panel; a
        // revive by video puts play back with the clock between 29 and 30 s.
        manager.time = 0.01f;
        Run("wait 0.1");
        Assert.True(Shown("ResultPanel/bushi"));
        Run("click ResultPanel/bushi/Button");
        Assert.True(Shown("PlayPanel"));
        Assert.InRange(manager.time, 29, 30);

        // With noAd the revive video fails, and after 7 s the jiesuan summary shows /2; the Split
        // chapter buff gives splitNum 2 both at the first start and after Button1 starts again.
        manager = Saved(s => s.ChapterBuffs.Add(BuffType.Split), noAd: true);
        Run("click StartPanel/StartButton", "wait 4.5");
        Assert.Equal(2, manager.player.playerProperty.splitNum);
        manager.time = 0.01f;
        Run("wait 0.1", "click ResultPanel/bushi/Button", "wait 7");
        Assert.True(Shown("ResultPanel/jiesuan"));
        Assert.Equal("/2", Launch.Text("ResultPanel/jiesuan/Text2"));
        Run("click ResultPanel/jiesuan/Button1", "wait 4.5");
        Assert.Equal(2, manager.player.playerProperty.splitNum);
        manager.time = 0.01f;
        // On the same path, Button2 on the summary returns to the start panel instead of starting
        // again.
        Run("wait 0.1", "click ResultPanel/bushi/Button", "wait 7", "click ResultPanel/jiesuan/Button2");
        Assert.True(Shown("StartPanel"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void UpgradesPayGoldOrVideoOrOpenFreeGold()
    {
        // From 400 gold, UpCard0 costs 300 (level 1 → 2, gold 100); UpCard1 then raises its level
        // with gold unchanged and VideoNumPerDay at 1, so it was paid by video.
        GameManager manager = Saved(s => s.Gold = 400);
        Run("click StartPanel/UpCard0/Button");
        Assert.Equal((2, 100), (manager.gameStatus.ShootSpeedUpLevel, manager.gameStatus.Gold));
        Run("click StartPanel/UpCard1/Button");
        Assert.Equal((2, 100), (manager.gameStatus.MoveSpeedUpLevel, manager.gameStatus.Gold));
        Assert.Equal(1, manager.gameStatus.VideoNumPerDay);
        // At UniqueSkillLevel 5, UpCard2 opens the free gold panel, and ShootSpeedUpLevel 30 does
        // not rise when clicked.
        manager.gameStatus.UniqueSkillLevel = 5;
        Run("click StartPanel/UpCard2/Button");
        Assert.True(Shown("Canvas/FreeGoldPanel"));
        manager.gameStatus.ShootSpeedUpLevel = 30;
        Run("wait 0.1", "click StartPanel/UpCard0/Button");
        Assert.Equal(30, manager.gameStatus.ShootSpeedUpLevel);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FreeGoldPaysTheNeedleValueAfterVideo()
    {
        GameManager manager = Saved(s => { });
        Run("click StartPanel/FreeGoldButton", "wait 0.7");
        // The needle's value is read from the button text after the 0.7 s wait; the claim goes
        // through console.Run directly, so its reply is not checked.
        int value = int.Parse(Launch.Text("Canvas/FreeGoldPanel/Panel/Button/Text"));
        Assert.Contains(value, new[] { 800, 500, 300 });
        console.Run("click Canvas/FreeGoldPanel/Panel/Button");
        // Gold starts at 0, so the balance afterward must be one of the three needle values.
        Assert.Contains(manager.gameStatus.Gold, new[] { 800, 500, 300 });
        Assert.False(Shown("Canvas/FreeGoldPanel"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TasksClaimGoldAndOpenTheNextAchievement()
    {
        // KillTotal 20 and PassScenePerDay 3 make five cards in the first task list, and the first
        // card's claim pays 200.
        GameManager manager = Saved(s => { s.KillTotal = 20; s.PassScenePerDay = 3; });
        Run("click StartPanel/Task", "wait 0.3");
        Assert.Equal(5, GameConsole.Find("TaskPanel/Panel/Scroll1/Viewport/Content").transform.childCount);
        Run("click TaskPanel/Panel/Scroll1/Viewport/Content/TaskCard(Clone)/Button1");
        Assert.Equal(200, manager.gameStatus.Gold);
        Run("toggle TaskPanel/Panel/Toggle1 off", "wait 0.1");
        Transform kills = GameConsole.Find("TaskPanel/Panel/Scroll2/Viewport/Content").transform.Cast<Transform>()
            .First(t => t.Find("Title").GetComponent<Text>().text == "累计击倒20名对手");
        // Press is called directly because its return value shows that the button was enabled and
        // active; the kill-20 achievement pays 1000 (200 → 1200) and sets Tasks[11] to 2 and
        // Tasks[12] to 1.
        Assert.True(kills.Find("Button").GetComponent<Button>().Press());
        Assert.Equal(1200, manager.gameStatus.Gold);
        Assert.Equal((2, 1), (manager.gameStatus.Tasks[11], manager.gameStatus.Tasks[12]));
        // After 0.1 s the same card shows the next achievement's title, so the card is reused
        // rather than replaced.
        Run("wait 0.1");
        Assert.Equal("累计击倒100名对手", kills.Find("Title").GetComponent<Text>().text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BallsAndHairsUnlockByVideoEquipAndSaveOnClose()
    {
        // Starting from Balls {3, 1, 0, 0, 0}, choosing #1, clicking Button and switching tabs
        // leaves {2, 3, 0, 0, 0}, which closing the panel saves.
        GameManager manager = Saved(s => { s.Balls = new System.Collections.Generic.List<int> { 3, 1, 0, 0, 0 }; });
        Run("click StartPanel/Equip", "wait 0.1");
        Assert.Equal(5, GameConsole.Find("EquipPanel/Scroll1/Viewport/Content").transform.childCount);
        Run("click EquipPanel/Scroll1/Viewport/Content/#1", "click EquipPanel/Button", "toggle EquipPanel/Toggle1 off");
        Assert.Equal("寸头", Launch.Text("EquipPanel/Text2"));
        Run("click EquipPanel/CloseButton");
        Assert.Equal(new[] { 2, 3, 0, 0, 0 }, SaveFile().Balls);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ShirtsShowAfterTabChangeAndUnlockByVideo()
    {
        GameManager manager = Saved(s => { s.Shirts = new System.Collections.Generic.List<int> { 3, 1, 0, 0, 0, 0, 0, 0, 0 }; });
        // Turning Toggle2 on hides Scroll1, shows Scroll2 and turns Toggle1 off; turning Toggle2
        // off afterward changes nothing, because a grouped toggle that is on stays on.
        Run("click StartPanel/Shirt", "toggle ShirtPanel/Toggle2 on");
        Assert.Equal((false, true, false), (Shown("ShirtPanel/Scroll1"), Shown("ShirtPanel/Scroll2"), GameConsole.Find("ShirtPanel/Toggle1").GetComponent<Toggle>().isOn));
        Run("toggle ShirtPanel/Toggle2 off");
        Assert.True(Shown("ShirtPanel/Scroll2"));
        Run("click ShirtPanel/CloseButton", "click StartPanel/Shirt");
        // After the panel is reopened, the nine shirts are split 4, 3 and 2 across the three
        // lists.
        Assert.Equal(new[] { 4, 3, 2 }, Enumerable.Range(1, 3).Select(i => GameConsole.Find("Canvas/ShirtPanel/Scroll" + i + "/Viewport/Content").transform.childCount));
        Assert.Equal("中国红", Launch.Text("ShirtPanel/Text2"));
        Run("click ShirtPanel/Scroll1/Viewport/Content/#1");
        Assert.Equal("+10", Launch.Text("ShirtPanel/Text4"));
        // Unlocking shirt #1 and closing saves Shirts {2, 3} at the front, matching the balls'
        // pattern.
        Run("click ShirtPanel/Button", "click ShirtPanel/CloseButton");
        Assert.Equal(new[] { 2, 3 }, SaveFile().Shirts.Take(2));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void MysteryBoxOpensForGoldOrByVideo()
    {
        GameManager manager = Saved(s => { s.Gold = 500; s.Shirts = Enumerable.Repeat(0, 9).ToList(); });
        // 500 gold is not enough for the gold box, which opens the free gold panel instead; with
        // 1000 gold the box opens, and after 3 s Panel3 shows with OpenBoxPerDay at 1.
        Run("click StartPanel/BlindBox", "click BlindBoxPanel/Panel1/Button1");
        Assert.True(Shown("Canvas/FreeGoldPanel"));
        manager.gameStatus.Gold = 1000;
        Run("click Canvas/FreeGoldPanel/Panel/close", "click BlindBoxPanel/Panel1/Button1", "wait 3");
        Assert.True(Shown("BlindBoxPanel/Panel3"));
        Assert.Equal(1, manager.gameStatus.OpenBoxPerDay);
        int gold = manager.gameStatus.Gold;
        // Which of Panel3's buttons is shown varies, so the test clicks whichever one is there.
        Run(Shown("BlindBoxPanel/Panel3/Button2") ? "click BlindBoxPanel/Panel3/Button2" : "click BlindBoxPanel/Panel3/Button3");
        Run("click BlindBoxPanel/Panel2/Button1", "wait 3");
        Assert.Equal(2, manager.gameStatus.OpenBoxPerDay);
        // A second box raises OpenBoxPerDay to 2 and adds 0, 100, 300 or 500 gold, measured from
        // the balance after the first box.
        Assert.Contains(manager.gameStatus.Gold - gold, new[] { 0, 100, 300, 500 });
        ShirtInfo[] owned = manager.shirtList.shirts.Where(t => manager.gameStatus.Shirts[t.ID] > 1).ToArray();
        Assert.NotEmpty(owned);
        // The manager's shirtSpeed and shirtStrength must equal the sums over every owned shirt,
        // that is, each shirt whose Shirts entry is above 1.
        Assert.Equal((owned.Sum(t => t.Speed), owned.Sum(t => t.Strength)), (manager.shirtSpeed, manager.shirtStrength));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void MysteryBoxVideoWithNoAdOpensNothing()
    {
        GameManager manager = Saved(s => s.Gold = 5000, noAd: true);
        Run("click StartPanel/BlindBox", "click BlindBoxPanel/Panel1/Button2", "wait 3");
        // With noAd the video box opens nothing: the day count stays 0 and the 5000 gold is
        // untouched.
        Assert.Equal((0, 5000), (manager.gameStatus.OpenBoxPerDay, manager.gameStatus.Gold));
        Assert.False(Shown("BlindBoxPanel/Panel3"));
    }

    [Fact]
    public void BuffListRerollsACardByVideo()
    {
        // At SceneID 3, rerolling card 0 by video shows three new cards, and picking one replaces
        // Normal, so the save holds only the picked buff.
        GameManager manager = Saved(s => { s.SceneID = 3; s.ChapterBuffs.Add(BuffType.Normal); });
        Run("click StartPanel/SelectBuff", "click BuffListPanel/Panel/Card0/Panel/Button");
        Assert.True(Shown("BuffListPanel/SelectBuff"));
        BuffType picked = GameConsole.Find("BuffListPanel/SelectBuff/BuffCard2").GetComponent<BuffCard>().type;
        Run("click BuffListPanel/SelectBuff/BuffCard2");
        Assert.Equal(new[] { picked }, SaveFile().ChapterBuffs);
        Assert.NotEqual(BuffType.Normal, picked);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SpecialShotGunKnocksOpponentsOut()
    {
        // The FullPower chapter buff gives 100 power at start, and firing starts the unique skill,
        // which puts a Gun ball under Balls and raises KillTotal within 2 s.
        GameManager manager = Saved(s => s.ChapterBuffs.Add(BuffType.FullPower));
        Run("click StartPanel/StartButton", "wait 4.5");
        Assert.Equal(100, manager.player.GetPower());
        int kills = manager.gameStatus.KillTotal;
        Run("click PlayPanel/FireButton", "wait 0.3");
        Assert.True(manager.player.playerProperty.doingUniqueSkill);
        Assert.Contains(GameObject.Find("Balls").transform.Cast<Transform>(), b => b.GetComponent<Ball>().type == BallType.Gun);
        Run("wait 2");
        Assert.True(manager.gameStatus.KillTotal > kills);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DroppedBuffsTakeEffectWithIconsAndChapterBuffsApplyAtStart()
    {
        // Split and Teammate apply at start as splitNum 2 and at least one teammate, and 30 s of
        // play drops scene buffs, each shown with an icon.
        GameManager manager = Saved(s => s.ChapterBuffs.AddRange(new[] { BuffType.Split, BuffType.Teammate }));
        Run("click StartPanel/StartButton", "wait 4.5");
        Assert.Equal(2, manager.player.playerProperty.splitNum);
        Assert.NotEmpty(manager.player.teammates);
        Run("wait 30");
        Assert.NotEmpty(manager.sceneBuffs);
        Assert.True(GameConsole.Find("PlayPanel/BuffIcons").transform.childCount > 0);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void OfflinePrizeIsOfferedAtLaunch()
    {
        GameManager manager = Launch.Start();
        // The launch offers 200 as offline prize, and claiming it saves 200 gold and hides the
        // panel.
        Assert.Equal("200", Launch.Text("OfflinePrizePanel/Text"));
        Run("click OfflinePrizePanel/Button");
        Assert.Equal(200, SaveFile().Gold);
        Assert.False(Shown("OfflinePrizePanel"));
    }

    [Fact]
    public void PauseSavesAndResumeReloadsWithDailyReset()
    {
        GameManager manager = Saved(s => s.PassScenePerDay = 3);
        manager.gameStatus.Gold = 700;
        // Pause saves the live gold of 700 and PassScenePerDay of 3.
        Run("pause");
        Assert.Equal((700, 3), (SaveFile().Gold, SaveFile().PassScenePerDay));
        string file = Application.persistentDataPath + "/GameStatus.json";
        GameStatus old = SaveFile();
        // Moving the saved year back one makes the next load see a new day, so resume reloads gold
        // 700 but resets PassScenePerDay to 0.
        old.Year -= 1;
        File.WriteAllText(file, JsonUtility.ToJson(old));
        Run("resume");
        Assert.Equal((700, 0), (manager.gameStatus.Gold, manager.gameStatus.PassScenePerDay));
    }

    [Fact]
    public void RewardedVideoCountsAndNoAdTellsNoAtOnce()
    {
        GameManager manager = Saved(s => { });
        bool? result = null;
        BaseManager<ADSManager>.Instance.ShowRewardAd("AD_Test", b => result = b);
        // With an ad available, the callback gets true at once and each video adds one to
        // VideoNumPerDay.
        Assert.Equal((true, 1), (result.Value, manager.gameStatus.VideoNumPerDay));
        BaseManager<ADSManager>.Instance.ShowRewardAd("AD_Test", b => result = b);
        Assert.Equal(2, manager.gameStatus.VideoNumPerDay);

        manager = Saved(s => { }, noAd: true);
        BaseManager<ADSManager>.Instance.ShowRewardAd("AD_Test", b => result = b);
        // With noAd, the callback gets false and the count stays 0.
        Assert.False(result.Value);
        Assert.Equal(0, manager.gameStatus.VideoNumPerDay);

        // A failed load is requested again when a video is asked for, so the network's return
        // brings videos back.
        ByteDance.Union.SDK.NoAd = false;
        BaseManager<ADSManager>.Instance.ShowRewardAd("AD_Test", b => result = b);
        BaseManager<ADSManager>.Instance.ShowRewardAd("AD_Test", b => result = b);
        Assert.True(result.Value);

        // A video closed without the SDK's verification pays nothing.
        BaseManager<EventManager>.Instance.AddEventListener<bool>("AdClose", (key, b) => result = b);
        // Verification with false followed by a close raises AdClose with false.
        RewardAdInteractionListener listener = new RewardAdInteractionListener();
        listener.OnRewardVerify(false, 0, "");
        listener.OnAdClose();
        Assert.False(result.Value);
    }
}
