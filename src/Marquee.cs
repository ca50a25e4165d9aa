/*
 * Scrolls a label sideways in a loop: it slides from +width/2 to -width/2, pauses, then slides on
 * until its whole width has passed, and starts again. Awake caches the label's transform, Start
 * sets the positions and starts the loop, and Update calls the chosen move function each frame.
 * SetText changes the text at once; SetNextText queues it for the end of the current pass.
 */
using UnityEngine;


public class Marquee : DrariLia.CMNBehaviour
{
	[SerializeField]
	[DisplayName("移動タイプ")]
	private EMoveType m_MoveType = EMoveType.eInWaitOut;
	[SerializeField]
	UILabel label;
	Transform m_LabelTransform;
	
	[DisplayName("イン移動速度")]
	[Tooltip("値が小さいほど遅い")]
	[SerializeField]
	float first_speed			=  5;
	[SerializeField]
	[Tooltip("値が小さいほど遅い")]
	[DisplayName("アウト移動速度")]
	float second_speed			=  0.5f;
	[DisplayName("待機時間")]
	[Tooltip("秒数指定")]
	[SerializeField]
	float waitTime 				= 0.5f;
	[DisplayName("表示幅")]
	[SerializeField]
    int width                   = 640;
	/// <summary>
	/// Local X positions set in Start: with width 640 and a label 200 wide at scale 1, start is
	/// 320, pause is -320 and end is -520.
	/// </summary>
	int startPosition;
	int pausePosition;
	int endPosition;
	string nextText				= string.Empty;
	
	private enum EMoveType
	{
		eInWaitOut,
	}
	private enum EMoveMode
	{
		eIN,
		eWAIT,
		eOUT,
	}
	bool isMove;
	float deltaTime;
	EMoveMode moveMode;
	public void Enable()
	{
		gameObject.SafeActive(true);
	}
	public void Disable()
	{
		gameObject.SafeActive(false);
	}
	
	// Use this for initialization
	
	void Awake()
	{
		m_LabelTransform = label.transform;
	}
	void Start ()
	{
		switch( m_MoveType )
		{
		case EMoveType.eInWaitOut:
			m_MoveFunction = MoveInWaitOut;
            startPosition = width / 2;
            pausePosition = -width / 2;
            endPosition = -(width / 2 + (int)(m_LabelTransform.localScale.x * label.width));
			break;
		}
		isMove = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( isMove && m_MoveFunction != null )
		{
			m_MoveFunction();
		}
	}
	delegate void Move();
	Move m_MoveFunction;
	/// <summary>
	/// Each moving phase passes deltaTime to Mathf.Lerp as its factor, which is clamped to 0..1, so
	/// the phase ends once the factor reaches 1. At first_speed 5 the in phase takes about 0.2
	/// seconds, and at second_speed 0.5 the out phase takes about 2 seconds.
	/// </summary>
	void MoveInWaitOut()
	{
        switch (moveMode)
        {
            case EMoveMode.eIN:
                {
                    if (m_LabelTransform != null)
                    {
                        float positionX = Mathf.Lerp(startPosition, pausePosition, deltaTime);
                        m_LabelTransform.SetLocalPositionX(positionX);
                        if ((int)m_LabelTransform.localPosition.x <= pausePosition)
                        {
                            NextMode(EMoveMode.eWAIT);
                        }
                    }
                    deltaTime += Time.deltaTime * first_speed;
                }
                break;
            case EMoveMode.eWAIT:
                {
                    // Here deltaTime counts plain seconds from zero, because NextMode reset it.
                    deltaTime += Time.deltaTime;
                    if (deltaTime > waitTime)
                    {
                        NextMode(EMoveMode.eOUT);
                    }
                }
                break;
            case EMoveMode.eOUT:
                {
                    if (m_LabelTransform != null)
                    {
                        float positionX = Mathf.Lerp(pausePosition, endPosition, deltaTime);
                        m_LabelTransform.SetLocalPositionX(positionX);
                        if ((int)m_LabelTransform.localPosition.x <= endPosition)
                        {
                            Reset();
                        }
                    }
                    deltaTime += Time.deltaTime * second_speed;

                }
                break;
        }
	}
	void NextMode(EMoveMode mode)
	{
		deltaTime = 0;
		moveMode = mode;
	}
	public void SetText(string text)
	{
		label.text = text;
		// The end position depends on the label's width, so it is recomputed after the text
		// changes; this needs the transform cached in Awake.
		endPosition = -( width / 2 + (int)( m_LabelTransform.localScale.x * label.width ) );
		NextMode(EMoveMode.eIN);
		nextText = string.Empty;
	}
	public void SetNextText(string text)
	{
		nextText = text;
	}
	/// <summary>
	/// Runs when a pass ends: a queued text replaces the label, the queue is cleared, and the loop
	/// restarts from the in phase.
	/// </summary>
	void Reset()
	{
		if( !string.IsNullOrEmpty( nextText ) )
		{
			label.text = nextText;
			endPosition = -( width / 2 + (int)( m_LabelTransform.localScale.x * label.width ) );
			nextText = string.Empty;
		}
		NextMode(EMoveMode.eIN);
	}
}
