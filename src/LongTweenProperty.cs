/*
 * Tweens a long property of a target, found by its name. validateTarget resolves the setter, and
 * prepareForUse reads the current value through a getter to fix the start, end and difference.
 * Each tick then writes an eased, rounded value. prepareForUse needs the owning tween already
 * assigned, because it reads that tween's target and isFrom.
 */
using System;

public class LongTweenProperty : AbstractTweenProperty, IGenericProperty
{
	public string propertyName
	{
		get;
		private set;
	}
	
	private Action<long> _setter;
	
	protected long _originalEndValue;
	protected long _startValue;
	protected long _endValue;
	protected long _diffValue;
	
	public LongTweenProperty( string propertyName, long endValue, bool isRelative = false ) : base( isRelative )
	{
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}
	
	public override bool validateTarget( object target )
	{
		_setter = GoTweenUtils.setterForProperty<Action<long>>( target, propertyName );
		return _setter != null;
	}
	
	public override void prepareForUse()
	{
		var getter = GoTweenUtils.getterForProperty<Func<long>>( _ownerTween.target, propertyName );
		
		_endValue = _originalEndValue;
		if( _ownerTween.isFrom )
		{
			// A from-tween runs from the given value back to the property's current value.
			_startValue = _endValue;
			_endValue = getter();
		}
		else
		{
			_startValue = getter();
		}
		
		// set and/or reset the diffValue
		if( _isRelative && !_ownerTween.isFrom )
			_diffValue = _endValue;
		else
			_diffValue = _endValue - _startValue;
	}
	
	public override void tick( float totalElapsedTime )
	{
		// Example: start 100, difference 900, duration 1 and elapsed 0.5 give 100+900*0.75 = 775.
		// Math.Round rounds halves to the even neighbour.
		double val = GoEaseQuadraticDouble.EaseOut( totalElapsedTime, _startValue, _diffValue, _ownerTween.duration );

		_setter( (long) Math.Round(val) );
	}
}
