using System;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine;

/// <summary>
/// Plays a shooting-star particle along a polyline. One clone of p_SelfReferance is made per
/// segment, and the clones are chained through tween completion callbacks.
/// </summary>
public class FireLineMovement : MonoBehaviour {
	
	private List<Vector3> m_Points = new List<Vector3>();
	public GameObject p_SelfReferance;
    public GameObject o_TrailParticleObject;
	
	private Color m_LineColor;
	
	private float m_SegmentDuration;
	private ParticleSystem m_FireParticle;
	

    private bool isFinished = false;
    

    private List<GameObject> m_ShootingStars;

	
	/// <summary>
	/// Index of the segment that will run next. It is advanced in each tween callback and used by
	/// FinishMovementNow.
	/// </summary>
	private int m_CurrentSegment = 1;
	
	public event AnimationComplete onAnimationComplete;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Resets the segment counter, the finished flag and the list of star clones, then copies the
	/// points. A null array leaves no points, so startMoving will throw.
	/// </summary>
	public void SetMovementPoints(Vector3[] i_Segments)
	{

        m_CurrentSegment = 1;
        isFinished = false;
        m_ShootingStars = new List<GameObject>();
		m_Points = new List<Vector3>();
		if (i_Segments != null){
			foreach (Vector3 point in i_Segments){
				m_Points.Add(point);	
			}
		} 
	}
	
	/// <summary>
	/// Sets the color.
	/// </summary>
	/// <param name='i_Color'>I_ color.</param>
    public void SetColor(Color i_Color)
	{
		m_LineColor = i_Color;
	}
	
	public void SetMovementDurationPerSegment(float i_Duration)
	{
		m_SegmentDuration = i_Duration;
	}
	
	/// <summary>
	/// Stops the running segment and starts a new chain from the next one, once. isFinished is set
	/// here and when the last segment starts, so a call after that does nothing.
	/// </summary>
	public void FinishMovementNow()
	{
        if (!isFinished)
        {
            isFinished = true;
            GameObject runningStar = m_ShootingStars[m_ShootingStars.Count - 1];
            Go.killAllTweensWithTarget(runningStar.transform);
            runningStar.particleSystem.Stop();
            startMovementChain(m_CurrentSegment);
        }
	}
	
	void Awake()
	{
		m_FireParticle = particleSystem;
	}

	
	/// <summary>
	/// Needs at least two points. Every child particle system is tinted with the line colour before
	/// the first segment runs.
	/// </summary>
	public void startMoving()
    {
        if (m_Points.Count < 2)
        {
            throw new System.ArgumentException("Segment must have at least two points");
        }

        foreach (ParticleSystem particleSystem in m_FireParticle.GetComponentsInChildren<ParticleSystem>())
        {
            particleSystem.startColor = m_LineColor;
        }

        startMovementChain(0);
	}

	

    private void startMovementChain(int fromSegment)
    {
        moveToNextPosition(fromSegment);
    }

    

    /// <summary>
    /// A clone is made before the range check; an out-of-range call destroys it again.
    /// </summary>
    private void moveToNextPosition(int startSegment)
    {
        GameObject shootingStar;
        GoTween tweenX = null;

        shootingStar = (GameObject)Instantiate(p_SelfReferance);
        shootingStar.particleSystem.Stop();
	
        if (startSegment == m_Points.Count-1)
        {
            Debug.Log("tried to draw a segment past the end");
            GameObject.Destroy(shootingStar);
            return;
        }

        // The last segment, the one ending at the final point, is run in 0.001 s, so the star
        // jumps to the end. Only this segment raises onAnimationComplete.
        if (startSegment >= m_Points.Count-2)
        {
            isFinished = true;
            shootingStar.transform.position = m_Points[startSegment];
            m_ShootingStars.Add(shootingStar);
            
            shootingStar.particleSystem.Play();

            GoTweenConfig configX = new GoTweenConfig();
            // The tween id is the segment index. The callback uses it to find this segment's star,
            // which relies on the stars list holding one entry per segment in order.
            configX.id = startSegment;
            configX.addTweenProperty(new PositionTweenProperty(m_Points[startSegment + 1]))
                .setEaseType(GoEaseType.Linear);
            tweenX = new GoTween(shootingStar.transform, 0.001f, configX, 
                delegate(AbstractGoTween a)
                {
                    m_CurrentSegment++;
                    m_ShootingStars[a.id].particleSystem.Stop();
                    onAnimationCompletion();
                }
            );
        }
        else
        {
            Vector3 firstPoint = m_Points[startSegment];
            Vector3 secondPoint = m_Points[startSegment + 1];

            m_ShootingStars.Add(shootingStar);

            shootingStar.transform.position = firstPoint;

           
           
            shootingStar.particleSystem.Play();

            GoTweenConfig configX = new GoTweenConfig();
            configX.id = startSegment;
            configX.addTweenProperty(new PositionTweenProperty(secondPoint)).setEaseType(GoEaseType.Linear);
            tweenX = new GoTween(shootingStar.transform, m_SegmentDuration, configX, 
                delegate(AbstractGoTween a)
                {
                    m_ShootingStars[a.id].particleSystem.Stop();
                    m_CurrentSegment++;
                    moveToNextPosition(startSegment + 1);
                }
            );
        }
        

        Go.addTween(tweenX);
    }
	
	private void onAnimationCompletion()
	{
        if (onAnimationComplete != null)
        {
            onAnimationComplete();
        }
	}

    /// <summary>
    /// Destroys every star clone, then this object.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0; i < m_ShootingStars.Count; i++)
        {
            GameObject.Destroy(m_ShootingStars[i]);
        }

        m_ShootingStars.Clear();
        
        GameObject.Destroy(gameObject);
    }
}
