using System;
using System.Collections.Generic;

/// <summary>
/// A drill's deliveries, fed in order and then again from the first.
/// </summary>
[Serializable]
public class BallMachineConfig
{
	public List<Delivery> deliveries;

	public BallMachineConfig()
	{
	}

	public BallMachineConfig(List<Delivery> deliveries)
	{
		this.deliveries = deliveries;
	}
}
