using System;

/// <summary>
/// One ball a ball machine (or a feeding opponent) sends: where it lands on the receiving player's
/// half and how fast it travels. x is court x (as the receiver sees it on screen: negative left,
/// positive right); depth is the distance from the net, in feet; speed is the ground speed in feet
/// per second, so a slower ball flies higher. The named deliveries go net (just over the net), short
/// (in the service box), deep or long (towards the baseline, a long ball slower and higher), and
/// narrow, medium or wide of the centre line, to the receiver's left or right. A deep ball is still
/// rising through the sweet spot's height (3 ft) behind the baseline, where a player who ran across
/// to a medium one meets it.
/// </summary>
[Serializable]
public class Delivery
{
	public double x;
	public double depth;
	public double speed;

	public Delivery()
	{
	}

	public Delivery(double x, double depth, double speed)
	{
		this.x = x;
		this.depth = depth;
		this.speed = speed;
	}

	[NonSerialized]
	public const double narrow = 3;
	[NonSerialized]
	public const double medium = 7;
	[NonSerialized]
	public const double wide = 11;

	public static readonly Delivery netNarrowLeft = new Delivery(-narrow, 9, 30);
	public static readonly Delivery netNarrowRight = new Delivery(narrow, 9, 30);
	public static readonly Delivery shortNarrowLeft = new Delivery(-narrow, 17, 45);
	public static readonly Delivery shortNarrowRight = new Delivery(narrow, 17, 45);
	public static readonly Delivery shortMediumLeft = new Delivery(-medium, 17, 45);
	public static readonly Delivery shortMediumRight = new Delivery(medium, 17, 45);
	public static readonly Delivery shortWideLeft = new Delivery(-wide, 17, 45);
	public static readonly Delivery shortWideRight = new Delivery(wide, 17, 45);
	public static readonly Delivery deepNarrowLeft = new Delivery(-narrow, 32, 50);
	public static readonly Delivery deepNarrowRight = new Delivery(narrow, 32, 50);
	public static readonly Delivery deepMediumLeft = new Delivery(-medium, 32, 50);
	public static readonly Delivery deepMediumRight = new Delivery(medium, 32, 50);
	public static readonly Delivery longNarrowLeft = new Delivery(-narrow, 35, 45);
	public static readonly Delivery longNarrowRight = new Delivery(narrow, 35, 45);
	public static readonly Delivery longMediumLeft = new Delivery(-medium, 35, 45);
	public static readonly Delivery longMediumRight = new Delivery(medium, 35, 45);
}
