using System;

/// <summary>
/// An area of the far half where a drill wants the player's ball to land, as the player sees it:
/// x from xMin to xMax (court x, negative on the left), depth from depthMin to depthMax feet from
/// the net. The named areas: net (a drop shot's reach, short of 13 ft), near (13 to 34 ft: the
/// service box, or a ground stroke played short), far (34 ft to the baseline), side (wide of 6 ft,
/// 13 to 34 ft deep), each on the left or the right, clear of the centre line (by 1 ft for a drop
/// shot, by 2 ft otherwise). A perfect shot lands at least halfway from the middle of the perfect
/// box (GameConfig, 31 to 38 ft deep) to its edge in the swipe's direction: short of 34 ft and
/// wide of 6 ft when aimed so, and a perfect drop shot more than 1 ft off the centre line.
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

	public static readonly PlacementTarget netLeft = new PlacementTarget(-GameSize.ballCourtWidthHalf, -1, 0, 13);
	public static readonly PlacementTarget netRight = new PlacementTarget(1, GameSize.ballCourtWidthHalf, 0, 13);
	public static readonly PlacementTarget nearLeft = new PlacementTarget(-GameSize.ballCourtWidthHalf, -2, 13, 34);
	public static readonly PlacementTarget nearRight = new PlacementTarget(2, GameSize.ballCourtWidthHalf, 13, 34);
	public static readonly PlacementTarget farLeft = new PlacementTarget(-GameSize.ballCourtWidthHalf, -2, 34, GameSize.ballCourtLengthHalf);
	public static readonly PlacementTarget farRight = new PlacementTarget(2, GameSize.ballCourtWidthHalf, 34, GameSize.ballCourtLengthHalf);
	public static readonly PlacementTarget sideLeft = new PlacementTarget(-GameSize.ballCourtWidthHalf, -6, 13, 34);
	public static readonly PlacementTarget sideRight = new PlacementTarget(6, GameSize.ballCourtWidthHalf, 13, 34);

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
