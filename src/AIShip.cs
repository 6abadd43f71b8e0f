/// <summary>
/// An enemy ship placed on the field by AIPool.
/// </summary>
public class AIShip : Ship
{
}
