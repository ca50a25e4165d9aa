// Stand-in for NGUI's UIButtonColor: keeps a button's state (no colour tween is drawn).
public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}
}
