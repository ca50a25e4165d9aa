// Stand-in for NGUI's UIDrawCall: the render batch of a widget; nothing is drawn here, so no widget has one.
public class UIDrawCall
{
	public int renderQueue;
}
