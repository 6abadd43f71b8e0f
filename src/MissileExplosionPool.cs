/// <summary>
/// Pool with no behaviour beyond the base pool.
/// </summary>
public class MissileExplosionPool : Pool<MissileExplosionPool>
{
}
