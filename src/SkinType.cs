/// <summary>
/// Three skin kinds; GetRandomSkin picks a random variant for MultipleSkin.
/// </summary>
public enum SkinType
{
    MultipleSkin,
    Condition,
    Platform
}
