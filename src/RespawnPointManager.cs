/*
 * Subclasses PointTimer without adding members, so it behaves exactly as PointTimer.
 */
using UnityEngine;

public class RespawnPointManager : PointTimer
{
}
