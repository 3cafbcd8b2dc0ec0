/*
 * Serializable pair of a pause-button heartbeat and its display, filled field by field.
 */
using System;

[Serializable]
public class PauseButtonHeartbeatNode
{
    public PauseButtonHeartbeat heartbeat;
    public STDisplay display;
}
