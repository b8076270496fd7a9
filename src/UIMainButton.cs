using UnityEngine;

/// <summary>
/// 等级礼包，引导提示按钮专用
/// </summary>
public class UIMainButton
{
	/// <summary>
	/// Move and MoveTo set MS_Moving; Update and reset set MS_Idle again, and IsIdleState reports
	/// it.
	/// </summary>
	private enum _moveState {
		MS_Idle,		
		MS_Moving,
		MS_Count,
	};

	/// <summary>
	/// These are the default step sizes for the parameterless Move* and Blink* calls, in local
	/// units.
	/// </summary>
	private const float _HStepInterval	= 150.0f;	// 单次横向移动距离
	private const float _VStepInterval	= 150.0f;	// 单次纵向移动距离
	private const float _DStepInterval	= 1.0f;		// 单次纵深移动距离

	/// <summary>
	/// This is the peak speed for Move, in local units per second; Update lowers it as the move
	/// progresses.
	/// </summary>
	private const float _StepSpeed		= 1200.0f;	// 移动速度
	/// <summary>
	/// MoveTo multiplies this by its speed argument, so speed 3 gives a peak of 300 units per
	/// second.
	/// </summary>
	private const float _BaseSpeed		= 100.0f;	// 移动速度

	private Vector3 _startPosition	= Vector3.zero;		// 移动开始坐标
	private Vector3 _endPosition	= Vector3.zero;		// 移动结束坐标

	private float _journeyLength	= 0.0f;				// 两点总距离

	/// <summary>
	/// Update overwrites this on every step, so after the first frame it holds the time of the last
	/// step.
	/// </summary>
	private float _startTime		= 0.0f;				// 移动开始时间

	private float _maxSpeed			= 0.0f;
	/// <summary>
	/// This is the speed for the next frame's step. Move and MoveTo do not change it, so the first
	/// frame of a move uses whatever speed the previous frame left.
	/// </summary>
	private float _curSpeed			= 0.0f;

	private float totalDistCoverd	= 0.0f;				// 当前移动距离

	private _moveState state		= _moveState.MS_Idle;

	public GameObject m_kButton = null;

    public UIMainButton(GameObject go)
	{
        state = _moveState.MS_Idle;
        _startTime = 0.0f;
        _journeyLength = 0.0f;
        m_kButton = go;
    }

	public bool IsIdleState()
	{
		return state == _moveState.MS_Idle;
	}
    
	/// <summary>
	/// 重置
	/// </summary>
	void reset()
	{
		_startPosition		= Vector3.zero;
		_endPosition		= Vector3.zero;

		_journeyLength		= 0.0f;

		_startTime			= 0.0f;

		_maxSpeed			= 0.0f;
		_curSpeed			= 0.0f;

		totalDistCoverd		= 0.0f;

		state = _moveState.MS_Idle;
	}

	public void Update()
	{
		// A zero length means no move is pending or the last one has finished. It also covers a
		// move to the current position.
		if ( Mathf.Approximately ( _journeyLength, 0.0f ) )
		{
            state = _moveState.MS_Idle;
			return;
		}

		// The distance for a frame is the elapsed time since the last step times the speed chosen
		// on the previous step.
		float dist = ( Time.time - _startTime ) * _curSpeed;

		totalDistCoverd += dist;

		_startTime = Time.time;

		float fracJourney = totalDistCoverd / _journeyLength;

        if (fracJourney > 1) 
		{
			fracJourney = 1;
            state = _moveState.MS_Idle;
        }
		// Speed falls linearly with the fraction left but never below 10% of the peak. Example
		// with a peak of 1200 over 150 units: a 0.05 s frame at 1200 covers 60 (frac 0.4), so the
		// next speed is 720. The next frame covers 36 (frac 0.64), so the speed after that is 432.
		if (( 1 - fracJourney ) < 0.1f )
		{
			_curSpeed = _maxSpeed * 0.1f;
		}
		else
		{
			_curSpeed = _maxSpeed * ( 1 - fracJourney );
		}

        // Zeroing the length makes later Update calls return at the first check until a new move
        // starts.
        if (Mathf.Approximately( fracJourney, 1.0f ))
		{
			_maxSpeed = 0.0f;
			_journeyLength = 0.0f;
		}
		// frac is clamped to 1, so the final frame lands exactly on _endPosition.
		m_kButton.transform.localPosition = Vector3.Lerp ( _startPosition, _endPosition, fracJourney );
	}

	/// <summary>
	/// 向上移动
	/// </summary>
	public void MoveUp ()
	{
		// Snapping a running move to its target makes steps add up. Two quick MoveUp calls from y
		// 0 end at y 300.
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.y += _VStepInterval;
		Move ();
	}

	public void MoveUp ( float dist )
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.y += dist;
		Move ();
	}

	/// <summary>
	/// 向下移动
	/// </summary>
	public void MoveDown ()
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.y -= _VStepInterval;
		Move ();
	}

	public void MoveDown( float dist )
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.y -= dist;
		Move ();
	}

	/// <summary>
	/// 向左移动
	/// </summary>
	public void MoveLeft ()
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.x -= _HStepInterval;
		Move ();
	}

	public void MoveLeft ( float dist )
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.x -= dist;
		Move ();
	}

	public void MoveToLeft ( float dist )
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		// This sets x to the given value instead of offsetting by it.
		_endPosition.x = dist;
		Move ();
	}

	/// <summary>
	/// 向右移动
	/// </summary>
	public void MoveRight ()
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.x += _HStepInterval;
		Move ();
	}

	public void MoveRight ( float dist )
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.x += dist;
		Move ();
	}

	public void MoveToRight ( float dist )
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.x = dist;
		Move ();
	}

	/// <summary>
	/// 移动
	/// </summary>
	public void Move ()
	{
		// The caller must set _endPosition first. The start is wherever the button currently sits.
		_maxSpeed = _StepSpeed;

		m_kButton.SetActive( true );

		_startTime = Time.time;
		_startPosition = m_kButton.transform.localPosition;

		_journeyLength = Vector3.Distance ( _startPosition, _endPosition );
		totalDistCoverd = 0.0f;

		state = _moveState.MS_Moving;
	}

	/// <summary>
	/// Unlike the directional calls, this does not snap a pending move to its target, so the new
	/// move starts from the button's current spot.
	/// </summary>
	public void MoveTo ( Vector3 position, int speed )
	{		
		m_kButton.SetActive( true );

		_startTime = Time.time;
		_startPosition = m_kButton.transform.localPosition;

		_endPosition = position;

		_journeyLength = Vector3.Distance ( _startPosition, _endPosition );

		_maxSpeed = _BaseSpeed * speed;
		totalDistCoverd = 0.0f;

		state = _moveState.MS_Moving;
	}

	/// <summary>
	/// 瞬移
	/// </summary>
	public void BlinkUp()
	{
		// Only the position and _endPosition change here; state, journey length and speed are left
		// as they were.
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.y += _VStepInterval;

		m_kButton.transform.localPosition = _endPosition;
	}

	public void BlinkDown()
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.y -= _VStepInterval;
			
		m_kButton.transform.localPosition = _endPosition;
	}

	public void BlinkLeft()
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.x -= _HStepInterval;

		m_kButton.transform.localPosition = _endPosition;
	}

	public void BlinkRight()
	{
		if ( state != _moveState.MS_Idle )
		{
			m_kButton.transform.localPosition = _endPosition;
		}

		_endPosition = m_kButton.transform.localPosition;
		_endPosition.x += _HStepInterval;
		
		m_kButton.transform.localPosition = _endPosition;
	}

	/// <summary>
	/// 直接定位移动
	/// </summary>
	/// <param name="pos"></param>
	public void SetPosition(Vector3 pos)
	{
		// Clearing the journey length first stops Update from moving the button toward an old
		// target.
		reset();
		m_kButton.transform.localPosition = pos;
	}

	void SpecialEffect()
	{
	}
}
