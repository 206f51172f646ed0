/*
 * Holds a list of line infos and activates the matching objects in lineObjects by line number;
 * hideLines deactivates them all.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class LineDisplayer : MonoBehaviour 
{
	public GameObject[] lineObjects;

	public List<LineDisplayInfo> linesToDisplay {get; private set;}

	public void setLinesToDisplay(List<LineDisplayInfo> linesToDisplay)
	{
		this.linesToDisplay = linesToDisplay;
	}
	
	public void displayLines()
	{
		// With no list set yet, nothing is shown.
		if(this.linesToDisplay != null) {
			foreach(var lineInfo in linesToDisplay) {
				this.displayLine(lineInfo.lineNumber);
			}
		}
	}
	
	private void displayLine(int lineNumber)
	{
		if(lineNumber < 0 || lineNumber > lineObjects.Length -1) {
			Debug.Log("cannot display line:" + lineNumber + " does not exist");
			lineNumber = UnityEngine.Random.Range(0, 2);
		}
		lineObjects[lineNumber].SetActive(true);
	}
	
	public void hideLines()
	{
		// Every line object is hidden, not just those shown by the last displayLines call.
		foreach(var obj in this.lineObjects) {
			obj.SetActive(false);
		}
	}
}
