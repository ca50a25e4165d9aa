// Stand-in for NGUI's UISprite: holds the name of the atlas sprite it shows.
public class UISprite : UIWidget
{
	public string spriteName;
}
