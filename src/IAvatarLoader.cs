/// <summary>
/// Something that shows a picture when asked.
/// </summary>
public interface IAvatarLoader
{
	void ShowPicture();
}
