/// <summary>
/// Something holding engine objects that it releases in dispose.
/// </summary>
public interface Disposable
{
	void dispose();
}
