/*
 * Shrinks a tk2d text mesh when its estimated width exceeds a box centred on this transform,
 * recomputing only when the text changes.
 */
using UnityEngine;
using System;

public class ScaledText : MonoBehaviour
{
	public tk2dTextMesh textToScale;
	public Bounds originalBounds;


	string _lastTextToScale = string.Empty;
	Vector3 _originalScale = Vector3.one;
	
	void Start()
	{
		_originalScale = textToScale.scale;
		this.originalBounds = new Bounds(this.transform.position, this.originalBounds.size); //realigns the bounds to the parent transform
		// The starting text is scaled too; ScaleText records it as the last text.
		ScaleText();
	}
	
	#region below is code to display the boundry

	void OnDrawGizmosSelected()
	{
		this.originalBounds = new Bounds(this.transform.position, this.originalBounds.size); //realigns the bounds to the parent transform
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(originalBounds.center, originalBounds.size);
	}
	#endregion
	
	public void ScaleText()
	{
		// Comparing with the last text skips the measurement on most frames.
		if(_lastTextToScale != textToScale.text) {
			// Scale is reset first so shrinking never compounds across text changes.
			textToScale.scale = _originalScale;
			Bounds newBound = new Bounds(this.transform.position, textToScale.GetEstimatedMeshBoundsForString(textToScale.text).size);
			_lastTextToScale = textToScale.text;
			if(!BoundsIsEncapsulated(originalBounds, newBound)) {
				// Only width sets the ratio: a 4-wide box and 8-wide text give 0.5, halving the
				// scale; a ratio above 1 leaves the original scale.
				float ratio = originalBounds.size.x / newBound.size.x;
				if(ratio <= 1) {
					textToScale.scale = new Vector3(this._originalScale.x * ratio, this._originalScale.y * ratio);
				}
			}
		}
	}
	
	void Update()
	{
		this.ScaleText();
	}
	
	private bool BoundsIsEncapsulated(Bounds Encapsulator, Bounds Encapsulating)
	{
		return Encapsulator.Contains(Encapsulating.min) && Encapsulator.Contains(Encapsulating.max);
	}
}
