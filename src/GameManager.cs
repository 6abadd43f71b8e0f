/*
 * Runs the match lifecycle in one scene. Awake registers the instance and sizes the map, and Start
 * fills the object pools and spawns the AI. StartGame places the player away from the AI and
 * raises OnGameStart. FinishGame records stats in ScoreManager, raises OnGameEnd and, after a
 * delay, opens the revive or death screen, and a revive reads those stats back. It also answers
 * map and zone geometry queries, picks AI difficulty from random rolls, and keeps name and
 * vibration settings in PlayerPrefs.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public enum UiButtonPlaces
    {
        None,
        StartStronger,
        Revive,
        SkinWatch,
        SkinTry,
        RewardedPopup
    }


    #region SINGLETON


    private static GameManager instance;
    public static GameManager Instance
    {
        get { return instance; }
    }

    #endregion

    public delegate void GameActions();
    /// <summary>
    /// Calls When game Started (after Start_Button clicked)
    /// </summary>
    public static event GameActions OnGameStart;

    /// <summary>
    /// Calls When Game Ended ( Player Died Or Win Com )
    /// </summary>
    public static event GameActions OnGameEnd;

    public Values Values;
    public SpriteRenderer MapSprite;
    /// <summary>
    /// Half of Values.MapSize, set in Awake; GetRandomPosition draws each axis from within plus or
    /// minus this value.
    /// </summary>
    private float halfSizeOfMap;
    private float currentAreaSize;
    public float CurrentAreaSize
    {
        get { return currentAreaSize; }
    }


    private WaitForSeconds m_WaitForOneNHalfSec = new WaitForSeconds(1.5f);
    public PlayerShip Player;

    private int playerCount;
    public int PlayerCount
    {
        get { return playerCount; }
        set { playerCount = value; }
    }

    #region NAMES
    private string[] m_NameList;


    public string PlayerName
    {
        get
        {
            // Falls back to the product name until a name has been saved.
            return PlayerPrefs.GetString("PlayerName", Application.productName);
        }
        set
        {
            PlayerPrefs.SetString("PlayerName", value);
        }
    }

    #endregion


    #region Vibration Preferences
    public bool Vibration
    {
        get
        {
            // Stored as 1 or 0; vibration counts as on when nothing has been saved yet.
            return PlayerPrefs.GetInt("Vibration", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Vibration", value ? 1 : 0);
        }
    }
    #endregion

    #region SHIPS PARENT

    public Transform ShipContainer;
    private Ship[] m_Ships;


    public Ship[] Ships
    {
        get
        {
            return m_Ships;
        }
    }

    #endregion


    #region UI

    [SerializeField]
    private KillNotifierArea KillNotifierArea;

    #endregion


    #region DEAD_ZONE

    [SerializeField]
    private DangerZoneController DangerZoneController;

    #endregion


    #region SCREENSHOT

    public bool ScreenshotTaken;

    #endregion



    #region GAME_BODY

    /// <summary>
    /// True while the current run is a revive; it blocks a second revive offer and is cleared when
    /// the death screen opens.
    /// </summary>
    private bool m_Revive;

    [HideInInspector]
    public bool GameFlag = false;



    [HideInInspector]
    public bool firstGamePlayed;


    // GAME_LOOP
    private Coroutine SessionLengthCalculatorRoutine;




    [Serializable]
    public struct ButtonImages
    {
        public UiButtonPlaces ButtonLocation;
        /// <summary>
        /// GetButtonSprite reads index 1, so each array needs at least two entries.
        /// </summary>
        public Sprite[] ButtonSprites;

    }
    public ButtonImages[] UiButtonImages;

    #endregion



    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
        Application.targetFrameRate = 60;

        //MapSize
        halfSizeOfMap = Values.MapSize / 2f;

        currentAreaSize = Values.MapSize;

        // Kills any tweens left from earlier and reserves room for 200 tweeners and 100 sequences.
        DOTween.KillAll();
        DOTween.SetTweensCapacity(200, 100);


        // One nickname per line of the nickNames text asset; blank entries, including those
        // between CR and LF, are dropped.
        m_NameList = Resources.Load<TextAsset>("nickNames").text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    private void Start()
    {
        // Each pool is initialised before its Spawn or DistributeAll call draws from it.
        MissilePool.Instance.Initialize();
        MissileExplosionPool.Instance.Initialize();
        PointTextPool.Instance.Initialize();
        AIPool.Instance.Initialize();
        AIPool.Instance.Spawn(Values.AICount);
        PowerFieldPool.Instance.Initialize();
        HealthBoxPool.Instance.Initialize();
        HealthBoxPool.Instance.DistributeAll();
        // Passing true also lists ships whose objects are currently inactive.
        m_Ships = ShipContainer.GetComponentsInChildren<Ship>(true);
    }

    private void OnApplicationPause(bool pauseStatus)
    {

    }


    public void SetGameStats(int rank, int level, int score, int killCount, int surviveTime)
    {

        // A lower rank number counts as better, so BestRank only goes down.
        ScoreManager.LastRank = rank;
        if (ScoreManager.BestRank > rank)
        {
            ScoreManager.BestRank = rank;
        }

        //KILL_COUNT
        ScoreManager.LastKill = killCount;
        // Totals accumulate across runs, while the Best values keep the maximum seen.
        ScoreManager.TotalKillCount += killCount;
        if (ScoreManager.BestKill < killCount)
        {
            ScoreManager.BestKill = killCount;
        }

        //SCORE
        ScoreManager.LastScore = score;
        if (ScoreManager.BestScore < score)
        {
            ScoreManager.BestScore = score;
        }

        //SURVIVE_TIME
        ScoreManager.LastSurviveTime = surviveTime;
        ScoreManager.TotalPlayTime += surviveTime;
        if (ScoreManager.BestSurviveTime < surviveTime)
        {
            ScoreManager.BestSurviveTime = surviveTime;
        }

        //LEVEL
        ScoreManager.LastLevel = level;
    }


    /// <summary>
    /// distanceFromEdge narrows the range on both axes: with MapSize 100 and a distance of 8, each
    /// coordinate is drawn from -42 to 42.
    /// </summary>
    public Vector2 GetRandomPosition(float distanceFromEdge = 0)
    {
        return new Vector2(UnityEngine.Random.Range(-halfSizeOfMap + distanceFromEdge,
                                                            halfSizeOfMap - distanceFromEdge),
                    UnityEngine.Random.Range(-halfSizeOfMap + distanceFromEdge,
                                                            halfSizeOfMap - distanceFromEdge));
    }

    public SkinData GetRandomSkin()
    {
        return SkinStoreManager.Instance.GetRandomSkin();
    }

    public string GetRandomName()
    {
        var nick = m_NameList[UnityEngine.Random.Range(0, m_NameList.Length)];
        // Names longer than 16 characters are cut to their first 16.
        return nick.Length > 16 ? nick.Substring(0, 16) : nick;
    }

    public void OpenTestScreen()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    #region GAME_BODY

    public void FinishGame(int rank, int level, int score, int killCount, int surviveTime)
    {
        // GameFlag drops and the stats are stored before the delayed coroutine reads
        // ScoreManager.LastSurviveTime.
        GameFlag = false;
        SetGameStats(rank, level, score, killCount, surviveTime);
        StartCoroutine(WaitAndShowScreenAfterDeath());

        if (OnGameEnd != null)
            OnGameEnd();
    }




    IEnumerator WaitAndShowScreenAfterDeath()
    {
        yield return m_WaitForOneNHalfSec;

        SoundManager.instance.SwitchBgm(false);

        // A revive is offered only if this run was not already a revive and LastSurviveTime is at
        // least 5; otherwise the death screen opens and the revive flag resets.
        if (!m_Revive && ScoreManager.LastSurviveTime >= 5)
        {
            UIScreenController.Instance.OpenReviveScreen();
        }
        else
        {
            m_Revive = false;
            UIScreenController.Instance.OpenDeathScreen();
        }
    }

    public void StartGame(bool revive = false, SkinData skinData = null, int extraMissileCount = 0)
    {
        SoundManager.instance.SwitchBgm(true);

        m_Revive = revive;
        Player.gameObject.SetActive(true);
        firstGamePlayed = true;
        GameFlag = true;



        // Re-rolls the spawn point until the nearest AI ship is at least 30 units away. minimumDis
        // restarts at 999 on each try, so with no AI on the field the first point is kept.
        Vector2 spawnPos = Vector2.zero;
        float minimumDis = 0;

        while (minimumDis < 30f)
        {
            minimumDis = 999;
            spawnPos = GetRandomPosition(8);
            foreach (AIShip ship in AIPool.Instance.AIOnField)
            {
                var dis = Vector2.Distance(ship.Position, spawnPos);
                if (dis <= minimumDis)
                    minimumDis = dis;
            }
        }


        UIScreenController.Instance.OpenGameScreen();

        // A fresh start uses the passed skin or the selected one. A revive keeps the player's
        // current skin and restores the level, score, kills and survive time that FinishGame
        // stored.
        if (!m_Revive)
        {
            if (skinData == null)
                Player.Initialize(spawnPos, PlayerName, SkinStoreManager.Instance.GetSelectedSkin());
            else
                Player.Initialize(spawnPos, PlayerName, skinData);
        }
        else
        {
            Player.Initialize(spawnPos, PlayerName, Player.SkinData, ScoreManager.LastLevel, ScoreManager.LastScore, ScoreManager.LastKill, ScoreManager.LastSurviveTime, m_Revive);
        }

        if (extraMissileCount > 0)
        {
            Player.AddExtraMissile(extraMissileCount);
        }

        if (OnGameStart != null)
            OnGameStart();
    }



    #endregion

    #region UI

    public void SendKillMessage(string enemyName, int point)
    {
        KillNotifierArea.AddMessage(enemyName, point);
    }

    #endregion


    #region DEAD_ZONE

    /// <summary>
    /// Bounds takes the full size, so a position is inside when it lies within size/2 of
    /// Utilities.v3_zero on each axis. For example, size 60 means within 30 on x and on y, and the
    /// Vector2 gets z 0.
    /// </summary>
    bool IsInsideOfArea(int size, Vector2 position)
    {
        Bounds area = new Bounds(Utilities.v3_zero, Utilities.v3_one * size);
        return area.Contains(position);
    }

    public bool IsInsideOfSafeZone(Vector2 position)
    {
        return IsInsideOfArea(DangerZoneController.DangerZoneInnerSize, position);
    }

    public bool IsInsideOfDangerZone(Vector2 position)
    {
        // The danger zone is the ring between the inner and outer squares, so safe positions are
        // ruled out first.
        if (IsInsideOfSafeZone(position))
            return false;

        return IsInsideOfArea(DangerZoneController.DangerZoneOuterSize, position);
    }

    public Vector3 GetClosestPointToDangerZone(Vector2 position)
    {
        float outerSize = DangerZoneController.DangerZoneOuterSize;
        // The Rect is given by its lower-left corner: a square of side outerSize centred on the
        // origin.
        Rect area = new Rect(-outerSize / 2, -outerSize / 2, outerSize, outerSize);
        return Utilities.ClosestPointofRect(position, area);
    }

    public Vector3 GetClosestPointToSafeZone(Vector2 position)
    {
        var innerSize = DangerZoneController.DangerZoneInnerSize;
        Bounds area = new Bounds(Utilities.v3_zero, Utilities.v3_one * innerSize);
        // Bounds.ClosestPoint returns the position unchanged when it already lies inside the safe
        // square.
        return area.ClosestPoint(position);
    }


    #endregion


    #region AI


    public int GetHunterAICount()
    {
        // A dead player gets no hunters. Levels past the table use its last row; with five rows,
        // level 7 reads index 4.
        if (Player.IsAlive)
        {
            if (Player.Level < Values.LevelHardnessDataList.Length)
                return Values.LevelHardnessDataList[Player.Level].hunterCount;
            else
                return Values.LevelHardnessDataList[Values.LevelHardnessDataList.Length - 1].hunterCount;
        }
        else
        {
            return 0;
        }
    }

    public AiLevelData GetAiLevel()
    {
        // Groups the level data by chancePercentage, so entries that share a percentage are picked
        // between evenly.
        Dictionary<float, List<AiLevelData>> AiLevelsList = new Dictionary<float, List<AiLevelData>>();

        if (Values.AiLevelDatas.Length > 0)
            foreach (var AI in Values.AiLevelDatas)
            {
                if (!AiLevelsList.ContainsKey(AI.chancePercentage))
                {
                    AiLevelsList.Add(AI.chancePercentage, new List<AiLevelData>());
                    AiLevelsList[AI.chancePercentage].Add(AI);
                }
                else
                {
                    AiLevelsList[AI.chancePercentage].Add(AI);
                }
            }

        // Thresholds are sorted high to low, and the 1–100 roll takes a random entry from the
        // highest threshold at or below it. With groups 70 and 20, a roll of 85 picks from 70, a
        // roll of 50 picks from 20, and a roll of 10 matches none and falls through to a default
        // AiLevelData.
        List<float> AiLevelsChancePercentageList = AiLevelsList.Keys.OrderByDescending(x => x).ToList();

        int chance = UnityEngine.Random.Range(1, 101);

        if (AiLevelsChancePercentageList.Count > 0)
            foreach (var cp in AiLevelsChancePercentageList)
            {
                if (cp <= chance)
                    return AiLevelsList[cp][UnityEngine.Random.Range(0, AiLevelsList[cp].Count)];

            }

        return new AiLevelData();
    }


    public bool AiStartStronger()
    {
        // The integer Range excludes its top, so chance runs from 0 to 100; with
        // AiStartStrongerChance at 30, rolls 0 to 29 succeed.
        int chance = UnityEngine.Random.Range(0, 101);

        return chance < Values.AiStartStrongerChance;
    }


    #endregion



    private bool AdDeviceCheck()
    {

        return true;

    }

    public Sprite GetButtonSprite(UiButtonPlaces location)
    {
        // The first entry for the location wins. AdDeviceCheck returns true, so index 1 is used,
        // and null comes back when no entry matches.
        foreach (ButtonImages buttonImage in UiButtonImages)
        {
            if (buttonImage.ButtonLocation == location)
            {
                if (AdDeviceCheck())
                {
                    return buttonImage.ButtonSprites[1];
                }
                else
                {
                    return buttonImage.ButtonSprites[0];
                }
            }
        }
        return null;
    }
}
