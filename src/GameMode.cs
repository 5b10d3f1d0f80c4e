/*
 * A single shared instance, created lazily on first request, holds the game status, current stage
 * buffs and current stage. Init must run before GetStage, because Init loads the Stage JSON
 * resource into the stage table that GetStage searches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMode {
    public GameStatus gameStatus;
    // current stage buffs
    public List<BuffType> sceneBuffs;
    // current level
    public StageInfo currentStage;
    private GameMode() {
    }
    private static GameMode instance;

    private OfflinePrizePanel offlinePrizePanel;
    private Stages stages;

    /// <summary>
    /// The first call creates the instance, and every later call returns that same object.
    /// </summary>
    public static GameMode GetInstance() {
        if(instance == null) {
            instance = new GameMode();
        }
        return instance;
    }

    public void Init() {
        // Finds the OfflinePrizePanel child under the scene object named Canvas.
        offlinePrizePanel = GameObject.Find("Canvas").transform.Find("OfflinePrizePanel").GetComponent<OfflinePrizePanel>();
        //get the stages
        TextAsset stageJson = Resources.Load<TextAsset>("Stage");
        stages = JsonUtility.FromJson<Stages>(stageJson.text);
    }

    /// <summary>
    /// Scans in list order and returns the first entry matching both IDs; for example, (2, 3) needs
    /// ChapterID 2 and SceneID 3. Returns null when nothing matches.
    /// </summary>
    public StageInfo GetStage(int chapterID, int sceneID) {
        for(int i = 0; i < stages.stageList.Length; i++) {
            if(stages.stageList[i].ChapterID == chapterID && stages.stageList[i].SceneID == sceneID) {
                return stages.stageList[i];
            }
        }
        return null;
    }

    // Load Game and Save Game
    public void LoadGame() {
    }
    public void SaveGame() {

    }

    public void OfflinePrize() {
    }
}
