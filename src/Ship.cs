using UnityEngine;

/// <summary>
/// What the player's ship and the AI ships share.
/// </summary>
public class Ship : MonoBehaviour
{
    public Vector2 Position => transform.position;

    public string ShipName { get; set; }

    public SkinData SkinData { get; set; }
}
