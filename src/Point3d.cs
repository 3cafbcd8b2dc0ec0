using System;

/// <summary>
/// A mutable point in court space (feet; z is height). Systems reuse instances and change them in
/// place, so the methods write into this point or into a result the caller passes.
/// </summary>
[Serializable]
public class Point3d
{
	public double x;
	public double y;
	public double z;

	public Point3d()
	{
	}

	public Point3d(double x, double y, double z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public virtual Point3d reset(double x, double y, double z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		return this;
	}

	public virtual Point3d assign(Point3d other)
	{
		return reset(other.x, other.y, other.z);
	}

	public virtual double distance(Point3d other)
	{
		double dx = other.x - x;
		double dy = other.y - y;
		double dz = other.z - z;
		return Math.Sqrt(dx * dx + dy * dy + dz * dz);
	}

	/// <summary>
	/// Writes the vector from this point to the other into result and returns it.
	/// </summary>
	public virtual Vector3d vectorTo(Point3d other, Vector3d result)
	{
		return result.reset(other.x - x, other.y - y, other.z - z);
	}

	/// <summary>
	/// Writes this point moved by the vector into result and returns it; this point is unchanged.
	/// </summary>
	public virtual Point3d add(Vector3d vector, Point3d result)
	{
		return result.reset(x + vector.x, y + vector.y, z + vector.z);
	}

	public virtual Point3d incrementBy(Vector3d vector)
	{
		return reset(x + vector.x, y + vector.y, z + vector.z);
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ", " + z + ")";
	}
}
