/*
 * Draws neon lines with Vectrosity and starts trail-effect prefabs that trace either a square's
 * corners or a polyline. DrawLine and DrawSquare return the drawn line, but an animated square
 * returns null because only the effect object is created. startLineAnimation subscribes to the
 * effect's completion and re-raises it through onLineAnimationEndEvent.
 */
using Random=UnityEngine.Random;
using Vectrosity;
using System;

public class LineDrawer
{
    /// <summary>
    /// Raised through fireLineAnimationOnEnd, which every effect created by startLineAnimation
    /// subscribes to; nothing happens when no listener is attached.
    /// </summary>
    public event AnimationComplete onLineAnimationEndEvent;

	/// <summary>
	/// Lower bound for the drawing width: DrawLine raises a requested width of 3 to 7 and leaves 9
	/// as 9.
	/// </summary>
	public const int r_DefaultLineWidth = 7;
    /// <summary>
    /// Handed to every fireball that animateSquareSides creates.
    /// </summary>
    private string r_ResourceRequestTag;

    public LineDrawer(string resourceRequestTag)
    {
        r_ResourceRequestTag = resourceRequestTag;
    }

    /// <summary>
    /// Loads the material on every call, clamps the width, then builds and draws a continuous
    /// welded line in 3D and returns it to the caller.
    /// </summary>
    public VectorLine DrawLine(UnityEngine.Vector3[] i_Points, UnityEngine.Color i_Color, float i_Width)
    {
        UnityEngine.Material neonLineMat = (UnityEngine.Material)UnityEngine.Resources.Load("Materials/NeonLineMat");

		if (i_Width < r_DefaultLineWidth)
		{
			i_Width = r_DefaultLineWidth;
		}

		VectorLine rectLine = new VectorLine("line", i_Points, i_Color, neonLineMat, i_Width, LineType.Continuous, Joins.Weld);

        // The texture runs along the whole line instead of repeating on each segment.
        rectLine.continuousTexture = true;
				
		rectLine.Draw3D();

        return rectLine;
    }

    /// <summary>
    /// Passes the corners in the order lower-left, upper-left, upper-right, lower-right and starts
    /// the movement at once; no reference to the effect is kept here.
    /// </summary>
    private void animateSquareSides(UnityEngine.Vector3 lowerLeft, UnityEngine.Vector3 upperLeft, UnityEngine.Vector3 upperRight, UnityEngine.Vector3 lowerRight)
    {
        UnityEngine.GameObject fireBallPref = ((UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/Effect_Fireball_trail"));
        UnityEngine.GameObject fireBall = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(fireBallPref);
        FireBallMovement fbm = fireBall.GetComponent<FireBallMovement>();
        fbm.setResourceRequestTag(r_ResourceRequestTag);
        fbm.LowerLeftCorner = lowerLeft;
        fbm.UpperLeftCorner = upperLeft;
        fbm.UpperRightCorner = upperRight;
        fbm.LowerRightCorner = lowerRight;
        fbm.startMoving();
    }

    /// <summary>
    /// Derives the two missing corners, both on bottomRight's z: topLeft (0,10,5) and bottomRight
    /// (8,2,1) give topRight (8,10,1) and bottomLeft (0,2,1). The animated path ignores color and
    /// width and returns null.
    /// </summary>
    public VectorLine DrawSquare(UnityEngine.Vector3 topLeft, UnityEngine.Vector3 bottomRight, UnityEngine.Color i_Color, float i_Width, bool animateSquare)
    {
        UnityEngine.Vector3 topRight = new UnityEngine.Vector3(bottomRight.x, topLeft.y, bottomRight.z);
        UnityEngine.Vector3 bottomLeft = new UnityEngine.Vector3(topLeft.x, bottomRight.y, bottomRight.z);
        if (animateSquare)
        {
            animateSquareSides(bottomLeft, topLeft, topRight, bottomRight);
            return null;
        }
        // Five points with bottomLeft repeated, so the outline closes.
        return DrawLine(new UnityEngine.Vector3[]{bottomLeft, topLeft, topRight, bottomRight, bottomLeft}, i_Color, i_Width);
    }

    public FireLineMovement startLineAnimation(UnityEngine.Vector3[] points, UnityEngine.Color color, float animationDuration)
    {
        // The duration is split evenly over the segments: 4 points and 3 seconds give 1 second per
        // segment.
        float animationTimePerSegment = animationDuration / (points.Length - 1);

        UnityEngine.GameObject fireBallPref = ((UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/Effect/Effect_LineDraw_trail"));
        UnityEngine.GameObject fireBall = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(fireBallPref);
        FireLineMovement flm = fireBall.GetComponent<FireLineMovement>();
		// Subscribed before startMoving, so the completion is caught even if it comes right away.
		flm.onAnimationComplete += fireLineAnimationOnEnd;
        flm.SetMovementPoints(points);
        flm.SetMovementDurationPerSegment(animationTimePerSegment);
        flm.SetColor(color);
        flm.startMoving();

        return flm;
    }

    void fireLineAnimationOnEnd()
    {
        if (onLineAnimationEndEvent != null)
        {
            onLineAnimationEndEvent();
        }
    }

    /// <summary>
    /// Asks the given effect to jump straight to the end of its movement.
    /// </summary>
    public void finishLineAnimationNow(FireLineMovement fireLine)
    {
        fireLine.FinishMovementNow();
    }
}
