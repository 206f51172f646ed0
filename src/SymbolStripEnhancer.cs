using UnityEngine;
using GameView;

/// <summary>
/// Both methods are empty.
/// </summary>
public class SymbolStripEnhancer : MonoBehaviour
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
