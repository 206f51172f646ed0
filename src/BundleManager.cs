using UnityEngine;

public class BundleManager : MonoBehaviour {

	public AssetBundle assetBundle;

	static BundleManager _sharedBundleManager;
	
	public BundleManager ()
	{
	
	}
	
	public static BundleManager sharedBundleManager()
	{
		// Null until an instance's Start has run.
		return _sharedBundleManager;
	}
	
	public AssetBundle getAssetBundle()
	{
		return assetBundle;
	}

	// Use this for initialization
	void Start () {
		// The last instance to start replaces any earlier shared one.
		_sharedBundleManager = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
