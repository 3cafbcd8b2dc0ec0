using System;
using UnityEngine;

/// <summary>
/// One-frame flags for the outcome of a serve or a point, raised once the point's completion delay
/// has run out.
/// </summary>
[Serializable]
public class MatchEvents : MonoBehaviour
{
	public bool serveOut;
	public bool serveNetCord;
	public bool serveNoSwing;
	public bool pointWonServer;
	public bool pointWonReceiver;
}
