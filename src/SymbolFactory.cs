/*
 * Holds a Symbol reference set on the component; createEmptySymbol returns that same reference
 * every time.
 */
using UnityEngine;

public class SymbolFactory : MonoBehaviour {

	public Symbol symbol;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private Symbol createEmptySymbol() {
		return symbol;
	}
}
