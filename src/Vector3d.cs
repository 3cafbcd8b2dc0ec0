using System;

/// <summary>
/// A mutable vector in court space (feet, feet per second). Like Point3d, instances are reused and
/// changed in place.
/// </summary>
[Serializable]
public class Vector3d
{
	public double x;
	public double y;
	public double z;

	public Vector3d()
	{
	}

	public Vector3d(double x, double y, double z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public virtual Vector3d reset(double x, double y, double z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		return this;
	}

	public virtual Vector3d assign(Vector3d other)
	{
		return reset(other.x, other.y, other.z);
	}

	/// <summary>
	/// Writes this vector scaled by the factor into result and returns it; this vector is unchanged.
	/// </summary>
	public virtual Vector3d multiply(double factor, Vector3d result)
	{
		return result.reset(x * factor, y * factor, z * factor);
	}

	public virtual double dotProduct(Vector3d other)
	{
		return x * other.x + y * other.y + z * other.z;
	}

	public virtual double lengthSquared
	{
		get { return x * x + y * y + z * z; }
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ", " + z + ")";
	}
}
