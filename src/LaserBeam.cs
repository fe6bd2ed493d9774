/*
 * Drives a LineRenderer beam along local forward, 11 units long, or 5 when set short. When quality
 * is enabled and the beam is long, a raycast each physics step cuts it short at the first hit.
 * Update scrolls the texture offsets and pulses the width. A coroutine slowly drifts the scroll
 * speed factor and the minimum width.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class LaserBeam : MonoBehaviour
{
    private Transform m_tra;
    private LineRenderer lRenderer;
    private float maxDist = 11f;
    private float needDist = 11f;
    private Material curMaterial;
    public float scrollSpeed = 0.5f;
    public float pulseSpeed = 1.5f;
    public float noiseSize = 1;
    private float aniDir = 1;
    public float maxWidth = 0.5f;
    public float minWidth = 0.2f;
    private bool islong;
    private bool isRaycastCheck;
    private RaycastHit HitInfo;

    public void SetLength(bool argLong)
    {
        if (QualityManager.IsQualityEnabled && argLong)
        {
            // The raycast runs only for a long beam with quality enabled.
            isRaycastCheck = true;
        }
        else
        {
            isRaycastCheck = false;
        }
        // The raycast flag is set before this early return, so it still changes when the length
        // does not.
        if (islong == argLong) return;
        islong = argLong;
        needDist = argLong ? 11 : 5;
        // Fetched here too, because SetLength may run before Start.
        if (lRenderer == null) lRenderer = gameObject.GetComponent<LineRenderer>();
        if (curMaterial == null) curMaterial = renderer.material;

        maxDist = needDist;

        lRenderer.SetPosition(1, maxDist*Vector3.forward);
        // Tiling is 0.1 per unit, so an 11-unit beam tiles 1.1 and a 5-unit beam 0.5, which keeps
        // texture density the same.
        curMaterial.mainTextureScale = new Vector2(0.1f*maxDist, 1);
        curMaterial.SetTextureScale("_NoiseTex", new Vector2(0.1f * maxDist * noiseSize, noiseSize));
    }

    IEnumerator ChoseNewAnimationTargetCoroutine()
    {
        while (true)
        {
            // Moves 10% toward a random value in 0.5 to 1.5. From 1, it stays within that range.
            aniDir = aniDir * 0.9f + Random.Range(0.5f, 1.5f)*0.1f;
            yield return 0;
            // Moves 20% toward a random value in 0.1 to 1, so a start of 0.2 stays within 0.1 to
            // 1.
            minWidth = minWidth * 0.8f + Random.Range(0.1f, 1f)*0.2f;
            // 1 + value*2 - 1 reduces to a wait of 0 to 2 seconds.
            yield return new WaitForSeconds(1 + Random.value * 2 - 1);
        }
    }

    private void FixedUpdate()
    {
        if (!isRaycastCheck)
            return;

        // Casts up to 20 units against layer mask 65536, which is layer 16 only.
        if (Physics.Raycast(m_tra.position, m_tra.forward, out HitInfo, 20f, 65536))
        {
            // Stops 0.2 units short of the hit surface, and never past the beam's own length.
            maxDist = Mathf.Min(HitInfo.distance - 0.2f, needDist);
        }
        else
        {
            maxDist = needDist;
        }

        lRenderer.SetPosition(1, maxDist * Vector3.forward);
        curMaterial.mainTextureScale = new Vector2(0.1f*maxDist, 1);
        curMaterial.SetTextureScale("_NoiseTex", new Vector2(0.1f * maxDist * noiseSize, noiseSize));
    }

    private void Update()
    {
        curMaterial.mainTextureOffset = new Vector2(renderer.material.mainTextureOffset.x - Time.deltaTime * aniDir * scrollSpeed, curMaterial.mainTextureOffset.y);
        curMaterial.SetTextureOffset("_NoiseTex", new Vector2(-Time.time * aniDir * scrollSpeed, 0f));
        // Setup pulsation.
        var width = Mathf.PingPong(Time.time * pulseSpeed, 1f);
        // With minWidth 0.2 and maxWidth 0.5, the width swings between 0.1 and 0.5.
        width = Mathf.Max(minWidth, width)*maxWidth;
        lRenderer.SetWidth(width, width);
    }

    private void Start()
    {
        if (lRenderer == null) lRenderer = gameObject.GetComponent<LineRenderer>();
        if (curMaterial == null) curMaterial = renderer.material;
        StartCoroutine(ChoseNewAnimationTargetCoroutine());
        // Matches the starting 11-unit length, so a later SetLength(true) only updates the raycast
        // flag.
        islong = true;

        maxDist = needDist;

        lRenderer.SetPosition(1, maxDist * Vector3.forward);
        curMaterial.mainTextureScale = new Vector2(0.1f * maxDist, 1);
        curMaterial.SetTextureScale("_NoiseTex", new Vector2(0.1f * maxDist * noiseSize, noiseSize));
    }

    void Awake()
    {
        // Cached for the raycasts in FixedUpdate.
        m_tra = transform;
    }
}
