/// <summary>
/// Nine UI screens; None is value 0, so it is the default.
/// </summary>
public enum UIScreenType
{
    None,
    First,
    Menu,
    Game,
    Death,
    Screenshot,
    Skin,
    Congrats,
    Revive
}
