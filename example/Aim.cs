// The host's part: a player's eye for "hold S clear" — the touch goes down only when no ring border will be on the
// fire line by the time a ball gets there (the rings turn meanwhile; what a player judges from the screen).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host;

static class Aim
{
    const float BallSpeed = 30f;            // FireBall: 11 units at 30 a second
    const float HalfWidth = 0.375f + 0.15f + 0.1f;   // a border's half width, the ball's radius, a margin

    static readonly Dictionary<Transform, float> LastAngle = new Dictionary<Transform, float>();

    static float Delta(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    public static bool Clear()
    {
        if (Scenes.Current != Scenes.Game) return true;
        var tank = Singleton<PlayerController>.Instance.CurrentTank;
        if (tank == null || tank.FirePos == null) return true;
        Vector3 center = Singleton<RingManager>.Instance.transform.position;
        Vector3 toShip = tank.FirePos.position - center;
        toShip.y = 0f;
        float lane = MathF.Atan2(toShip.x, toShip.z) * Mathf.Rad2Deg;
        bool clear = true;
        foreach (var ring in Singleton<RingManager>.Instance.GetComponentsInChildren<RingRotator>())
        {
            Transform t = ring.transform;
            float angle = t.eulerAngles.y;
            float turn = LastAngle.TryGetValue(t, out float last) ? Delta(last, angle) / Time.deltaTime : 0f;
            LastAngle[t] = angle;
            foreach (var col in ring.GetComponentsInChildren<Collider>())
            {
                if (col.gameObject.layer != 16) continue;        // ring borders (near-miss and TNT pieces may be hit)
                Vector3 d = col.transform.position - center;
                d.y = 0f;
                float r = d.magnitude;
                if (r < 0.01f) continue;
                float eta = Mathf.Max(0f, (toShip.magnitude - r) / BallSpeed);
                float at = MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg + turn * eta;
                if (Mathf.Abs(Delta(at, lane)) < HalfWidth / r * Mathf.Rad2Deg) clear = false;
            }
        }
        return clear;
    }

    /// <summary>
    /// The fire line as the laser sight shows it now: no ring border between the ship and the tower (rays on the
    /// border layer across a ball's width).
    /// </summary>
    public static bool Sight()
    {
        if (Scenes.Current != Scenes.Game) return true;
        var tank = Singleton<PlayerController>.Instance.CurrentTank;
        if (tank == null || tank.FirePos == null) return true;
        Transform p = tank.FirePos;
        // Only the near half of the rings: the ball stops at the tower in their middle.
        float reach = Vector3.Distance(p.position, Singleton<RingManager>.Instance.transform.position);
        foreach (float side in new[] { -0.3f, 0f, 0.3f })
            if (Physics.Raycast(p.position + p.right * side, p.forward, out RaycastHit hit, reach, 1 << 16)) return false;
        return true;
    }
}
