/*
 * Serializable pair of a court quad heartbeat and its display, filled field by field.
 */
using System;

[Serializable]
public class CourtQuadHeartbeatNode
{
    public CourtQuadHeartbeat heartbeat;
    public STDisplay display;
}
