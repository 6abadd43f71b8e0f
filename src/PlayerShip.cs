/*
 * Tracks the player's round. Initialize resets health and the ability, restores the given stats on
 * a revive, and shows them on GameScreen. While the game runs and the ship lives, Update adds
 * survive time and drains health inside the danger zone; Die then reports rank and stats to
 * GameManager. Stealth runs as a coroutine and blocks reuse until its cooldown ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's ship: round stats, health lost in the danger zone and the stealth ability.
/// </summary>
public class PlayerShip : Ship
{
    private float m_Health;
    private int m_Score;
    private int m_KillCount;
    private float m_SurviveTime;
    private bool m_AbilityReady;

    public bool IsAlive { get; private set; }
    public bool IsStealth { get; private set; }
    public int Level { get; private set; }
    public int MissileCount { get; private set; }

    private GameScreen GameScreen => UIScreenController.Instance.GameScreen;
    private Values Values => GameManager.Instance.Values;

    /// <summary>
    /// A revive passes the last round's level, score, kills and survive time back in.
    /// </summary>
    public void Initialize(Vector2 position, string name, SkinData skin, int level = 0, int score = 0, int killCount = 0, float surviveTime = 0, bool revive = false)
    {
        transform.position = position;
        ShipName = name;
        SkinData = skin;
        Level = level;
        m_Score = score;
        m_KillCount = killCount;
        m_SurviveTime = surviveTime;
        // Health is reset to full even on a revive.
        m_Health = Values.PlayerHealth;
        MissileCount = 0;
        IsAlive = true;
        IsStealth = false;
        m_AbilityReady = true;

        GameScreen.SetScoreText(m_Score);
        GameScreen.SetKillCountText(m_KillCount);
        GameScreen.SetCurrentSurviveTime(m_SurviveTime);
        // The ability button starts full, matching m_AbilityReady.
        GameScreen.SetAbilityButtonValue(1);
    }

    public void AddExtraMissile(int count)
    {
        MissileCount += count;
    }

    public void UseStealthAbility()
    {
        // A use during stealth or cooldown does nothing.
        if (!m_AbilityReady)
            return;

        m_AbilityReady = false;
        StartCoroutine(StealthRoutine());
    }

    /// <summary>
    /// Stealth for StealthTime, then the button refills over StealthCooldown.
    /// </summary>
    private IEnumerator StealthRoutine()
    {
        IsStealth = true;
        SoundManager.instance.Stealth();
        GameScreen.SetAbilityButtonValue(0);

        yield return new WaitForSeconds(Values.StealthTime);

        IsStealth = false;
        float elapsed = 0;
        while (elapsed < Values.StealthCooldown)
        {
            yield return null;
            elapsed += Time.deltaTime;
            // The button refills from 0 to 1: with a StealthCooldown of 10, it shows 0.25 after
            // 2.5 seconds.
            GameScreen.SetAbilityButtonValue(Mathf.Clamp01(elapsed / Values.StealthCooldown));
        }

        m_AbilityReady = true;
    }

    private void Update()
    {
        if (!GameManager.Instance.GameFlag || !IsAlive)
            return;

        m_SurviveTime += Time.deltaTime;
        GameScreen.SetCurrentSurviveTime(m_SurviveTime);

        bool insideDangerZone = GameManager.Instance.IsInsideOfDangerZone(Position);
        GameScreen.SetDangerZoneStatus(insideDangerZone);

        if (insideDangerZone)
        {
            // Damage scales with frame time: 10 per second over a 1/30 second frame takes about
            // 0.33.
            m_Health -= Values.DangerZoneDamagePerSecond * Time.deltaTime;
            if (m_Health <= 0)
                Die();
        }
    }

    private void Die()
    {
        SoundManager.instance.ShipDeath();
        // Survive time goes to FinishGame cut to whole seconds; with three AI ships still active
        // the rank is 4.
        IsAlive = false;
        gameObject.SetActive(false);
        // Every AI still on the field outlived the player.
        GameManager.Instance.FinishGame(AIPool.Instance.AIOnField.Count + 1, Level, m_Score, m_KillCount, (int)m_SurviveTime);
    }
}
