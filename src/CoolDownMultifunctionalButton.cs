/// <summary>
/// A CoolDownButton that adds no behaviour of its own.
/// </summary>
public class CoolDownMultifunctionalButton : CoolDownButton
{
}
