/*
 * Checks GameManager's rule calls against a scene that the constructor loads for each test. It
 * covers random names and spawn positions, the merge of two rounds in SetGameStats, and the square
 * safe and danger zones with their closest points. It also covers the hunter and AI level lookups,
 * button sprites, the kill message, the nine-sliced zone mesh and the skin variant lookup. Several
 * tests write Game.Values or the zone's inner size first and rely on SceneTest's constructor to
 * clear PlayerPrefs and seed the random generator, so results repeat between runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the rounds rest on: GameManager's calls for the ships, stats, zones and the zone mesh.</summary>
public class GameRulesTests : SceneTest
{
    public GameRulesTests()
    {
        // Each test gets a freshly built scene after SceneTest's constructor has cleared
        // PlayerPrefs and seeded the random generator with 7, so the draws below are the same
        // every run.
        Load();
    }

    /// <summary>
    /// Looked up on each use rather than stored, because every test builds a new scene; tests set
    /// its DangerZoneInnerSize before asking GameManager about zones.
    /// </summary>
    private static DangerZoneController Zone => GameScene.Root.GetComponentInChildren<DangerZoneController>();

    [Fact]
    public void SpawnsStayInsideTheEdgeWithShortNamesAndStoreSkins()
    {
        // With the fixed seed, 300 draws include the 16-character name asserted below, and every
        // name must be between 1 and 16 characters long.
        var names = Enumerable.Range(0, 300).Select(i => Game.GetRandomName()).ToList();
        // Every position must stay within ±92 on both axes.
        var positions = Enumerable.Range(0, 300).Select(i => Game.GetRandomPosition(8)).ToList();

        Assert.All(names, name => Assert.InRange(name.Length, 1, 16));
        Assert.Contains("CaptainOfTheOute", names);
        Assert.All(positions, p => Assert.True(Mathf.Abs(p.x) <= 92 && Mathf.Abs(p.y) <= 92));
        // The loaded scene must hold exactly 10 AI ships, and each one must wear a skin whose name
        // appears in the skin store.
        Assert.Equal(10, AIPool.Instance.AIOnField.Count);
        Assert.All(AIPool.Instance.AIOnField, ship => Assert.Contains(SkinStoreManager.Instance.SkinStore.skins, skin => skin.SkinData.SkinName == ship.SkinData.SkinName));
    }

    [Fact]
    public void StatsKeepLowestRankHighestBestsAndAddTotals()
    {
        // The arguments are rank, level, score, kills and survive time. The lowest rank is kept (5
        // over 8) and the highest bests are kept (score 40, kills 3, survive 30). Totals add up:
        // kills 2+3=5 and play time 30+20=50. The Last values come from the second call: rank 8,
        // level 2.
        Game.SetGameStats(5, 1, 40, 2, 30);
        Game.SetGameStats(8, 2, 10, 3, 20);

        Assert.Equal(5, ScoreManager.BestRank);
        Assert.Equal(8, ScoreManager.LastRank);
        Assert.Equal(40, ScoreManager.BestScore);
        Assert.Equal(3, ScoreManager.BestKill);
        Assert.Equal(5, ScoreManager.TotalKillCount);
        Assert.Equal(30, ScoreManager.BestSurviveTime);
        Assert.Equal(50, ScoreManager.TotalPlayTime);
        Assert.Equal(2, ScoreManager.LastLevel);
    }

    /// <summary>
    /// The safe square has half size innerSize/2 and includes its edge, so at 200, x=100 is safe
    /// and 100.5 is in neither zone. At 100, points with |x| or |y| from 51 up to 100 are in the
    /// danger band, the corner (-100, 100) included, while 101 is outside both. The band's outer
    /// half size is 100 in every case.
    /// </summary>
    [Theory]
    [InlineData(200, 100, 0, true, false)]
    [InlineData(200, 100.5f, 0, false, false)]
    [InlineData(100, 50, 50, true, false)]
    [InlineData(100, 51, 0, false, true)]
    [InlineData(100, -100, 100, false, true)]
    [InlineData(100, 101, 0, false, false)]
    public void SafeAndDangerZonesIncludeTheirEdges(int innerSize, float x, float y, bool safe, bool danger)
    {
        Zone.DangerZoneInnerSize = innerSize;

        Assert.Equal(safe, Game.IsInsideOfSafeZone(new Vector2(x, y)));
        Assert.Equal(danger, Game.IsInsideOfDangerZone(new Vector2(x, y)));
    }

    [Fact]
    public void ClosestPointsClampIntoTheZones()
    {
        // Inner size 60 makes the safe square span ±30. (150, 20) clamps x to the danger band's
        // outer edge at 100. (80, -90) clamps both axes into the safe square, giving (30, -30).
        // (10, 5) is already inside and comes back unchanged with z set to 0.
        Zone.DangerZoneInnerSize = 60;

        Assert.Equal(new Vector3(100, 20, 0), Game.GetClosestPointToDangerZone(new Vector2(150, 20)));
        Assert.Equal(new Vector3(30, -30, 0), Game.GetClosestPointToSafeZone(new Vector2(80, -90)));
        Assert.Equal(new Vector3(10, 5, 0), Game.GetClosestPointToSafeZone(new Vector2(10, 5)));
    }

    [Fact]
    public void HunterCountFollowsLevelAndUsesLastRowPastTheTable()
    {
        // The first screen's play button opens the tutorial, and the tutorial's own play button
        // starts the round, so the player exists before it is re-initialised.
        Tap("playButton");
        Tap("PlayButton");
        Game.Player.Initialize(Vector2.zero, "P", Game.Player.SkinData, level: 2);
        // The count comes from the player's level: level 2 reads row 2 of LevelHardnessDataList,
        // and level 50, past the table's end, falls back to the last row.
        int atLevel2 = Game.GetHunterAICount();
        Game.Player.Initialize(Vector2.zero, "P", Game.Player.SkinData, level: 50);

        Assert.Equal(Game.Values.LevelHardnessDataList[2].hunterCount, atLevel2);
        Assert.Equal(Game.Values.LevelHardnessDataList.Last().hunterCount, Game.GetHunterAICount());
    }

    [Fact]
    public void AiLevelPicksTheGroupAtOrBelowTheRollElseTheDefault()
    {
        // Chance 1 is at or below the roll and chance 101 is above any roll, so the first entry is
        // returned by reference. With only the 101 entry, no group qualifies and a default with
        // chance 0 comes back.
        var easy = new AiLevelData { chancePercentage = 1 };
        Game.Values.AiLevelDatas = new[] { easy, new AiLevelData { chancePercentage = 101 } };
        Assert.Same(easy, Game.GetAiLevel());

        Game.Values.AiLevelDatas = new[] { new AiLevelData { chancePercentage = 101 } };
        Assert.Equal(0, Game.GetAiLevel().chancePercentage);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(101, true)]
    public void AiStartStrongerRollsAgainstTheChance(int chance, bool stronger)
    {
        // Chance 0 lies below and 101 above every roll, so all 50 calls must agree with the
        // expected result.
        Game.Values.AiStartStrongerChance = chance;

        Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(stronger, Game.AiStartStronger()));
    }

    [Fact]
    public void ButtonSpriteIsTheVideoOneAndKillMessageShowsForAWhile()
    {
        // Revive buttons get the sprite named ReviveVideo, and None gets no sprite.
        Assert.Equal("ReviveVideo", Game.GetButtonSprite(GameManager.UiButtonPlaces.Revive).name);
        Assert.Null(Game.GetButtonSprite(GameManager.UiButtonPlaces.None));

        // The text joins the name and the points as "Viper +25", and it is cleared to an empty
        // string within 5 seconds.
        Game.SendKillMessage("Viper", 25);
        Assert.Equal("Viper +25", TextOf("KillNotifierArea/MessageText"));
        Wait(5);
        Assert.Equal(string.Empty, GameScene.Root.GetComponentInChildren<KillNotifierArea>().MessageText.text);
    }

    [Fact]
    public void DeadZoneMeshIsAFrameWithInnerColourAtTheHoleAndAClearCentre()
    {
        var mesh = GameScene.Root.GetComponentInChildren<NineSlicedMesh>();
        Color32 outer = new Color32(255, 0, 0, 255);
        Color32 inner = new Color32(0, 0, 255, 255);

        // Outer size 200 and inner size 100 put the hole corners at ±50. Nine quads of four
        // vertices give 36 vertices, and 9 quads × 2 triangles × 3 give 54 indices.
        mesh.Generate(200, 100, (Color)outer, (Color)inner);
        Mesh generated = mesh.GetComponent<MeshFilter>().mesh;

        Assert.Equal(36, generated.vertices.Length);
        Assert.Equal(54, generated.triangles.Length);
        for (int i = 0; i < 36; i++)
        {
            Vector3 v = generated.vertices[i];
            bool atHole = Mathf.Abs(v.x) == 50 && Mathf.Abs(v.y) == 50;
            // Indices 16 to 19 form the centre quad, which must be fully transparent. Any other
            // vertex on a hole corner takes the inner colour, and all remaining vertices take the
            // outer colour.
            Color32 expected = i >= 16 && i < 20 ? new Color32(0, 0, 0, 0) : atHole ? inner : outer;
            Assert.Equal(expected, generated.colors32[i]);
        }
    }

    [Fact]
    public void SettingTheZoneMeshsOuterHalfSizeKeepsItsCornersInPlace()
    {
        var mesh = GameScene.Root.GetComponentInChildren<NineSlicedMesh>();
        mesh.Generate(200, 100, new Color(1, 0, 0), new Color(0, 0, 1));
        // A copy of the vertices taken before SetOuterSize, compared element by element
        // afterwards.
        Vector3[] generated = (Vector3[])mesh.GetComponent<MeshFilter>().mesh.vertices.Clone();

        // 100 is half of the outer size 200 passed to Generate, so resizing to it must leave every
        // vertex where it was.
        mesh.SetOuterSize(100);

        Assert.Equal(generated, mesh.GetComponent<MeshFilter>().mesh.vertices);
    }

    [Fact]
    public void MultipleSkinGivesTheStoredVariantNotTheAssetsOwn()
    {
        SkinSettings classic = SkinStoreManager.Instance.SkinStore.skins[0];

        SkinSettings other = ScriptableObject.CreateInstance<SkinSettings>();
        other.Name = "Other";
        other.SkinType = SkinType.MultipleSkin;
        other.MultipleSkinData = new[] { JsonUtility.FromJson<SkinData>("{\"skinName\":\"Other\"}") };

        // The variant stored through SetSkinData must win over the SkinData field assigned after
        // it.
        classic.SetSkinData(classic.MultipleSkinData[2]);
        classic.SkinData = classic.MultipleSkinData[0];

        Assert.Same(classic.MultipleSkinData[2], classic.GetSkinData());
        // A skin that was never given a stored variant falls back to its first variant rather than
        // its SkinData field.
        Assert.Same(other.MultipleSkinData[0], other.GetSkinData());
    }
}
