/*
 * Counts down frames or clock ticks in each Update and destroys the object when either armed
 * countdown runs out.
 */
using UnityEngine;
using System;


public class DelayDestroy : MonoBehaviour
{
	int		Delay		= 0;
	bool	bFrame		= false;

	long	DelayTime	= 0;
	bool	bTime		= false;

	void Start()
	{

	}
	
	void Update()
	{
		if( bFrame )
		{
			Delay--;
			if ( 0 >= Delay )
				Destroy( gameObject );
		}

		if( bTime )
		{
			if( DateTime.Now.Ticks > DelayTime )
				Destroy( gameObject );
		}
	}

	public void setDelay( int iFrame )
	{
		Delay = iFrame;
		bFrame = true;
	}

	public void setDelayTime( float AddTimeSec )
	{
		long iTime = (int)(AddTimeSec * 1000);

		// One tick is 100 ns, so 1.5 s becomes 1500 ms and then 15,000,000 ticks.
		DelayTime = (DateTime.Now.Ticks) + (iTime*1000*10);
		bTime = true;
	}
}
