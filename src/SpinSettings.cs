using UnityEngine;
using GameView;

/// <summary>
/// Both methods are empty.
/// </summary>
public class SpinSettings : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

}
