using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AIPool : Pool<AIPool>
{
    private readonly List<AIShip> m_Spawned = new List<AIShip>();

    /// <summary>
    /// The spawned ships that are still active.
    /// </summary>
    public List<AIShip> AIOnField => m_Spawned.Where(ship => ship.gameObject.activeSelf).ToList();

    public override void Initialize()
    {
        base.Initialize();

        foreach (var obj in m_Objects)
        {
            obj.AddComponent<AIShip>();
        }
    }

    /// <summary>
    /// Places up to count inactive pooled ships under GameManager's ShipContainer, each at a random
    /// position with a random name and skin.
    /// </summary>
    public void Spawn(int count)
    {
        foreach (var obj in m_Objects.Where(o => !o.activeSelf).Take(count).ToList())
        {
            AIShip ship = obj.GetComponent<AIShip>();
            obj.transform.SetParent(GameManager.Instance.ShipContainer);
            obj.transform.position = GameManager.Instance.GetRandomPosition();
            ship.ShipName = GameManager.Instance.GetRandomName();
            obj.name = ship.ShipName;
            ship.SkinData = GameManager.Instance.GetRandomSkin();
            obj.SetActive(true);
            m_Spawned.Add(ship);
        }
    }
}
