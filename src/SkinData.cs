/*
 * Serializable bundle of one skin's sprites and colors, filled in the inspector and exposed only
 * through read-only properties. Other code can read these values but cannot change the serialized
 * fields through this type.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinData
{
    [SerializeField]
    private int index;
    [SerializeField]
    private string skinName;
    [SerializeField]
    private Sprite skinSprite;
    [SerializeField]
    private Sprite skinGlowSprite;
    /// <summary>
    /// The tail, missile and both UI colors are white until set in the inspector.
    /// </summary>
    [SerializeField]
    private Color shipTailColor          = Color.white;
    [SerializeField]
    private Color shipMissileColor       = Color.white;
    [SerializeField]
    private Color uiLightColor           = Color.white;
    [SerializeField]
    private Color uiDarkColor            = Color.white;

    /** PROPERTIES **/
    public int Index => index;
    /// <summary>
    /// The properties return the serialized fields as they are, with no copying or validation.
    /// </summary>
    public string SkinName => skinName;
    public Sprite SkinSprite => skinSprite;
    public Sprite SkinGlowSprite => skinGlowSprite;
    public Color ShipTailColor => shipTailColor;
    public Color ShipMissileColor => shipMissileColor;
    public Color UILightColor => uiLightColor;
    public Color UIDarkColor => uiDarkColor;
}
