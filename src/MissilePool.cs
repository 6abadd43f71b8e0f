/// <summary>
/// Pool with no behaviour beyond the base pool.
/// </summary>
public class MissilePool : Pool<MissilePool>
{
}
