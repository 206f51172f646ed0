using UnityEngine;

public class LegendSlotsLobbyPersistentData : MonoBehaviour
{
    /// <summary>
    /// Scroll percent kept across lobby loads; reset to zero when this component starts.
    /// </summary>
    public float _lastScrollAreaPosition;


    // Use this for initialization
    void Start ()
    {
        _lastScrollAreaPosition = 0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
