/*
 * Moves this object once around a rectangle. It starts at the lower-left corner and goes up to the
 * upper-left, across to the upper-right, down to the lower-right and back to the lower-left. Each
 * leg is a Go tween whose completion callback starts the next leg. A corner is read only when its
 * leg begins, so changing it mid-run affects only legs not yet started. The first three legs play
 * a whoosh sound loaded with the stored resource tag, and the chain ends after the fourth leg.
 */
using UnityEngine;
using MelriRia;

public class FireBallMovement : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake from the component's own particle system, so its transform is this object's
	/// transform.
	/// </summary>
	private ParticleSystem m_FireParticle;
	
	public Vector3 LowerLeftCorner {
		get {
			return m_LowerLeftCorner;
		} set {
			m_LowerLeftCorner = value;
		}
	}
	
	public Vector3 LowerRightCorner {
		get {
			return m_LowerRightCorner;
		} set {
			m_LowerRightCorner = value;
		}
	}
	
	public Vector3 UpperRightCorner {
		get {
			return m_UpperRightCorner;
		} set {
			m_UpperRightCorner = value;
		}
	}
	
	public Vector3 UpperLeftCorner {
		get {
			return m_UpperLeftCorner;
		} set {
			m_UpperLeftCorner = value;
		}
	}
	
	private Vector3 m_LowerLeftCorner;
	private Vector3 m_UpperLeftCorner;
	private Vector3 m_UpperRightCorner;
	private Vector3 m_LowerRightCorner;
	
	private float LegDuration {
		get {
			return m_LegDuration;
		} set {
			if (m_LegDuration <= 0){
				throw new System.ArgumentException("Speed cannot be negative");
			}
			m_LegDuration = value;
		}
	}
	
	private float m_LegDuration;
	/// <summary>
	/// Passed with every sound load. Set it through setResourceRequestTag before startMoving.
	/// </summary>
	private string m_ResourceRequestTag = string.Empty;
	
	public void setResourceRequestTag(string resourceRequestTag)
	{
		m_ResourceRequestTag = resourceRequestTag;
	}
	
	void Awake ()
	{
		m_FireParticle = particleSystem; 
		// Each leg lasts 0.2 s, so the four-leg loop takes 0.8 s.
		m_LegDuration = 0.2f;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void Update () {
		
	}
	
    /// <summary>
    /// First leg. Its callback calls moveUpRight, and the chain continues through moveDownRight and
    /// moveDownLeft.
    /// </summary>
    private void moveUpLeft()
    {
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", m_ResourceRequestTag));
        GoTweenConfig configX = new GoTweenConfig();
        configX.setEaseType(GoEaseType.SineIn);
        PositionTweenProperty positionTweenX = new PositionTweenProperty(m_UpperLeftCorner);
        configX.addTweenProperty(positionTweenX);
        configX.setEaseType(GoEaseType.Linear);
        GoTween tweenX = new GoTween(this.transform, this.LegDuration, configX, 
            delegate(AbstractGoTween tween)
            {
                this.moveUpRight();
            }
        );
        
        Go.addTween(tweenX);
    }
    
    private void moveUpRight()
    {
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", m_ResourceRequestTag));
        GoTweenConfig configX = new GoTweenConfig();
        configX.setEaseType(GoEaseType.SineIn)
            .addTweenProperty(new PositionTweenProperty(m_UpperRightCorner))
            .setEaseType(GoEaseType.Linear);
        GoTween tweenX = new GoTween(this.transform, this.LegDuration, configX, 
            delegate(AbstractGoTween tween)
            {
                this.moveDownRight();
            }
        );
        Go.addTween(tweenX);
    }
    
    private void moveDownRight()
    {
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", m_ResourceRequestTag));
        GoTweenConfig configY = new GoTweenConfig();
        configY.setEaseType(GoEaseType.SineIn);
        PositionTweenProperty positionTweenY = new PositionTweenProperty(m_LowerRightCorner);
        configY.addTweenProperty(positionTweenY);
        configY.setEaseType(GoEaseType.Linear);
        GoTween tweenY = new GoTween(this.transform, this.LegDuration, configY, 
            delegate(AbstractGoTween tween)
            {
                this.moveDownLeft();
            }
        );
        
        Go.addTween(tweenY);
    }
    
    /// <summary>
    /// Last leg. The empty callback ends the chain, and unlike the other legs this one loads no
    /// sound.
    /// </summary>
    private void moveDownLeft()
    {
        GoTweenConfig configLeft = new GoTweenConfig();
        configLeft.setEaseType(GoEaseType.SineIn)
            .addTweenProperty(new PositionTweenProperty(m_LowerLeftCorner))
            .setEaseType(GoEaseType.Linear);
        GoTween tweenLeft = new GoTween(this.transform, this.LegDuration, configLeft, 
            delegate(AbstractGoTween tween) { }
        );
        Go.addTween(tweenLeft);
    }
	
	/// <summary>
	/// Snaps to the lower-left corner first so the loop begins there. Assign the corners before
	/// calling this, or every leg tweens between zero vectors.
	/// </summary>
	public void startMoving()
	{
		// Start horizontal at the first position
		m_FireParticle.transform.position = m_LowerLeftCorner;

        moveUpLeft();
	}
}
