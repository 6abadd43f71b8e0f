/// <summary>
/// Pool that moves every one of its boxes to a random position and activates it.
/// </summary>
public class HealthBoxPool : Pool<HealthBoxPool>
{
    public void DistributeAll()
    {
        foreach (var box in m_Objects)
        {
            box.transform.position = GameManager.Instance.GetRandomPosition();
            box.SetActive(true);
        }
    }
}
