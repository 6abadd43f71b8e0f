using UnityEngine;

/// <summary>
/// The square ring outside the safe zone. Each round the safe (inner) square shrinks from the whole
/// map to nothing over Values.DangerZoneShrinkTime.
/// </summary>
[RequireComponent(typeof(NineSlicedMesh))]
public class DangerZoneController : MonoBehaviour
{
    public int DangerZoneOuterSize;
    public int DangerZoneInnerSize;

    public Color OuterColor = new Color(1f, 0f, 0f, 0.5f);
    public Color InnerColor = new Color(1f, 0f, 0f, 0.1f);

    private NineSlicedMesh m_Mesh;
    private float m_Elapsed;

    private Values Values => GameManager.Instance.Values;

    private void Awake()
    {
        m_Mesh = GetComponent<NineSlicedMesh>();
        // The whole map is safe until a round starts.
        DangerZoneOuterSize = Values.MapSize;
        DangerZoneInnerSize = Values.MapSize;
    }

    private void OnEnable()
    {
        GameManager.OnGameStart += Handle_GameStart;
    }

    private void OnDisable()
    {
        GameManager.OnGameStart -= Handle_GameStart;
    }

    private void Handle_GameStart()
    {
        DangerZoneOuterSize = Values.MapSize;
        DangerZoneInnerSize = Values.MapSize;
        m_Elapsed = 0;
        m_Mesh.Generate(DangerZoneOuterSize, DangerZoneInnerSize, OuterColor, InnerColor);
    }

    private void Update()
    {
        if (!GameManager.Instance.GameFlag)
            return;

        m_Elapsed += Time.deltaTime;
        DangerZoneInnerSize = (int)(Values.MapSize * Mathf.Max(0f, 1f - m_Elapsed / Values.DangerZoneShrinkTime));
        m_Mesh.SetInnerSize(DangerZoneInnerSize / 2);
    }
}
