/*
 * Quadratic easing curves in double precision, where t is the elapsed time, b the start value, c
 * the total change and d the duration.
 */
using UnityEngine;

public static class GoEaseQuadraticDouble
{
	public static double EaseIn( double t, double b, double c, double d )
	{
		return c * ( t /= d ) * t + b;
	}

	public static double EaseOut( double t, double b, double c, double d )
	{
		// Example: t=0.5 and d=1 give -c*0.5*(0.5-2)+b = b+0.75c.
		return -c * ( t /= d ) * (t - 2) + b;
	}

	public static double EaseInOut( double t, double b, double c, double d )
	{
		if( ( t /= d / 2 ) < 1 )
			return c / 2 * t * t + b;
		
		return -c / 2 * ( ( --t ) * ( t - 2 ) - 1 ) + b;
	}
}
