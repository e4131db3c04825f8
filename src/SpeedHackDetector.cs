using UnityEngine;
using System;


/// <summary>
/// 스피드핵 감지를 위한 클래스
/// </summary>
public class SpeedHackDetector : SingletonMB<SpeedHackDetector>
{
	private const long	TICKS_PER_SECOND		= 10000000L;		//!< 초당 틱
	private const int	TICK_THRESHOLD			= 5000000;			//!< 클라이언트 Threshold

	private const int	TIME_THRESHOLD			= 2;				//!< 서버 Threshold

	private static bool IsRunning;

	private byte	tickErrorCount;									//!< 오류회수
	private int		tickCooldownCount;								//!< 쿨다운회수
	private long	ticksOnStart;									//!< 시작틱
	private long	vulnerableTicksOnStart;
	private long	prevTicks;										//!< 이전 틱
	private long	prevIntervalTicks;								//!< 인터벌


	private byte	timeErrorCount;									//!< 에러 회수
	private int		timeCooldownCount;								//!< 쿨다운 회수
	private	int		prevServerTime;									//!< 이전 서버시간
	private int		prevClientTime;									//!< 이전 클라이언트시간


	private	System.Action<TYPE_SPEED_HACK>		onDetected;			//!< 감지 후 실행할 콜백

	private byte	tickErrorLimit		= 3;						//!< 틱 에러 허용치
	private int		tickCooldownLimit	= 10;						//!< 틱 쿨다운 시간. 한 인터벌키당 tickCooldownCount 1증가한다.
	private byte	timeErrorLimit		= 3;						//!< 시간 에러 허용치
	private int		timeCooldownLimit	= 2;						//!< 시간 쿨다운 시간


	public static void StartDetection( System.Action<TYPE_SPEED_HACK> _callback )
	{
		SingletonMB<SpeedHackDetector>.instance.StartDetection_Internal(_callback);
	}

	public static void StopDetection()
	{
		if( SingletonMB<SpeedHackDetector>.instance != null )
		{
			SingletonMB<SpeedHackDetector>.instance.StopDetection_Internal();
		}
	}


	/// <summary>
	/// 서버 시간과 클라이언트 시간이 차이가 나는지 체크
	/// </summary>
	/// <param name="_serverTime">서버 시간</param>
	public static void CheckTime( int _serverTime )
	{
		SingletonMB<SpeedHackDetector>.instance.CheckTime_Internal(_serverTime);
	}


	/// <summary>
	/// 스피드핵 감지 시작
	/// </summary>
	/// <param name="_callback">감지 후 실행할 콜백</param>
	void StartDetection_Internal( System.Action<TYPE_SPEED_HACK> _callback )
	{
		if( IsRunning )
		{
			StopDetection_Internal();
		}

		this.onDetected = _callback;

		ResetStartTicks();

		tickErrorCount = 0;
		tickCooldownCount = 0;

		IsRunning = true;
	}


	/// <summary>
	/// 스피드핵 감지 종료
	/// </summary>
	void StopDetection_Internal()
	{
		if( !IsRunning )
		{
			return;
		}

		this.onDetected = null;

		IsRunning = false;
	}


	/// <summary>
	/// 스피드핵 감지를 위한 각종 틱 변수 초기화 및 현재 틱 가져옴
	/// </summary>
	void ResetStartTicks()
	{
		this.ticksOnStart				= DateTime.UtcNow.Ticks;
		this.vulnerableTicksOnStart		= Environment.TickCount * TICKS_PER_SECOND / 1000;
		this.prevTicks					= this.ticksOnStart;
		this.prevIntervalTicks			= this.ticksOnStart;
	}


	/// <summary>
	/// 스피드핵 감지 초기화
	/// </summary>
	/// <param name="_paused">일시 정지 중 여부</param>
	void OnApplicationPause( bool _paused )
	{
		if( _paused )
		{
			return;
		}

		ResetStartTicks();
	}


	/// <summary>
	/// 틱을 증가시켜 스피드 핵 감지
	/// 일정 틱마다 실행
	/// </summary>
	void Update()
	{
		if( !IsRunning )
		{
			return;
		}

		long	ticksCur		= DateTime.UtcNow.Ticks;
		long	ticksGap		= ticksCur - this.prevTicks;

		if( ticksGap < 0 || ticksGap > TICKS_PER_SECOND )
		{
			ResetStartTicks();

			return;
		}

		this.prevTicks = ticksCur;

		if( ticksCur - this.prevIntervalTicks >= TICKS_PER_SECOND )
		{
			long	vulnerableTicksCur	= Environment.TickCount * TICKS_PER_SECOND / 1000;

			if( Mathf.Abs( vulnerableTicksCur - this.vulnerableTicksOnStart - ( ticksCur - this.ticksOnStart ) ) > TICK_THRESHOLD )
			{
				++this.tickErrorCount;

				if( this.tickErrorCount > this.tickErrorLimit )
				{
					if( this.onDetected != null )
					{
						this.onDetected(TYPE_SPEED_HACK.tick);
					}

					StopDetection();
				}
				else
				{
					this.tickCooldownCount = 0;

					ResetStartTicks();
				}
			}
			else if( this.tickErrorCount > 0
					&& this.tickCooldownLimit > 0 )
			{
				++this.tickCooldownCount;

				if( this.tickCooldownCount >= this.tickCooldownLimit )
				{
					this.tickErrorCount = 0;
				}
			}

			this.prevIntervalTicks = ticksCur;
		}
	}


	/// <summary>
	/// 서버 시간과 클라이언트 시간이 차이가 나는지 체크
	/// </summary>
	/// <param name="_serverTime">서버 시간</param>
	void CheckTime_Internal( int _serverTime )
	{
		int		clientTime		= TimeUtil.GetTimeStamp();

		if( this.prevServerTime == 0 )
		{
			prevServerTime		= _serverTime;
			prevClientTime		= clientTime;
		}
		else
		{
			int		serverTimeGap	= _serverTime - this.prevServerTime;
			int		clientTimeGap	= clientTime - this.prevClientTime;

			if( Mathf.Abs(serverTimeGap - clientTimeGap) > TIME_THRESHOLD )
			{
				++this.timeErrorCount;

				if( this.timeErrorCount > this.timeErrorLimit )
				{
					if( this.onDetected != null )
					{
						this.onDetected(TYPE_SPEED_HACK.time);
					}

					StopDetection();
				}
				else
				{
					this.timeCooldownCount = 0;
				}
			}
			else if( this.timeErrorCount > 0
					&& this.timeCooldownLimit > 0 )
			{
				++this.timeCooldownCount;

				if( this.timeCooldownCount >= this.timeCooldownLimit )
				{
					this.timeErrorCount = 0;
				}
			}

			this.prevServerTime		= _serverTime;
			this.prevClientTime		= clientTime;
		}
	}
}
