/// <summary>
/// The court surface a venue is played on.
/// </summary>
public enum Surfaces
{
	hard,
	grass
}
