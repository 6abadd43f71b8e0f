/// <summary>
/// Pool with no behaviour beyond the base pool.
/// </summary>
public class PointTextPool : Pool<PointTextPool>
{
}
