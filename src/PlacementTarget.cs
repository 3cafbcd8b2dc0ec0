using System;

/// <summary>
/// An area of the far half where a drill wants the player's ball to land, as the player sees it:
/// x from xMin to xMax (court x, negative on the left), depth from depthMin to depthMax feet from
/// the net. The named areas: net (a drop shot's reach, short of 13 ft), near (13 to 30 ft: the
/// service box, or a ground stroke played short), far (30 ft to the baseline), side (wide of 8 ft,
/// 13 to 30 ft deep), each on the left or the right.
/// </summary>
[Serializable]
public class PlacementTarget
{
	public double xMin;
	public double xMax;
	public double depthMin;
	public double depthMax;

	public PlacementTarget()
	{
	}

	public PlacementTarget(double xMin, double xMax, double depthMin, double depthMax)
	{
		this.xMin = xMin;
		this.xMax = xMax;
		this.depthMin = depthMin;
		this.depthMax = depthMax;
	}

	public static readonly PlacementTarget netLeft = new PlacementTarget(-GameSize.ballCourtWidthHalf, -2, 0, 13);
	public static readonly PlacementTarget netRight = new PlacementTarget(2, GameSize.ballCourtWidthHalf, 0, 13);
	public static readonly PlacementTarget nearLeft = new PlacementTarget(-GameSize.ballCourtWidthHalf, -2, 13, 30);
	public static readonly PlacementTarget nearRight = new PlacementTarget(2, GameSize.ballCourtWidthHalf, 13, 30);
	public static readonly PlacementTarget farLeft = new PlacementTarget(-GameSize.ballCourtWidthHalf, -2, 30, GameSize.ballCourtLengthHalf);
	public static readonly PlacementTarget farRight = new PlacementTarget(2, GameSize.ballCourtWidthHalf, 30, GameSize.ballCourtLengthHalf);
	public static readonly PlacementTarget sideLeft = new PlacementTarget(-GameSize.ballCourtWidthHalf, -8, 13, 30);
	public static readonly PlacementTarget sideRight = new PlacementTarget(8, GameSize.ballCourtWidthHalf, 13, 30);

	/// <summary>
	/// True when a ball landing at x, at that distance from the net on the far half, is inside.
	/// </summary>
	public virtual bool contains(double x, double depth)
	{
		return x >= xMin && x <= xMax && depth >= depthMin && depth <= depthMax;
	}

	public virtual double centreX
	{
		get { return (xMin + xMax) / 2; }
	}

	public virtual double centreDepth
	{
		get { return (depthMin + depthMax) / 2; }
	}
}
