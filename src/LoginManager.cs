/*
 * Logs a guest player in to the game server, keyed by an ID kept in PlayerPrefs under "deviceid".
 * Login either posts that ID and fills the balance label and sessionId from the reply, or, when no
 * ID is stored, hands off to registerDeviceID. That method stores the ID the server returns and
 * calls Login again, so the second pass takes the login branch.
 */
using UnityEngine;

public class LoginManager : MonoBehaviour {

	public tk2dTextMesh balanceLabel;
	public string sessionId;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Login() {
		if (hasDeviceID()) {
			ServerRequest req = ServerRequest.createRequest();
			string userId = PlayerPrefs.GetString("deviceid");
			req.addField("userid", userId);
			req.sendRequest("loginguest.php", (WWW completedRequest)=>{
				JSONObject loginRes = new JSONObject(completedRequest.text);
				JSONObject userObj = loginRes.GetField("results");

				JSONObject balanceJson = userObj.GetField("balance");
				// The balance arrives as a string field inside "results" and is parsed to int, so
				// a non-numeric value makes int.Parse throw inside this callback.
				int balance = int.Parse(balanceJson.str);

				balanceLabel.text = "BALANCE: " + balance;

				JSONObject sessionIdJson = loginRes.GetField("sessionid");
				// Read from the top level of the reply, beside "results", not from inside it.
				sessionId = sessionIdJson.str;

				Debug.Log("session id received");
			});
		} else {
			registerDeviceID();
		}
	}

	public bool hasDeviceID() {
		return PlayerPrefs.HasKey("deviceid");
	}

	public void registerDeviceID() {
		ServerRequest req = ServerRequest.createRequest();
		req.addField("userid", PlayerPrefs.GetString("deviceid"));
		req.sendRequest("createguestuser.php", (WWW completedRequest)=>{
			JSONObject obj = new JSONObject(completedRequest.text);
			JSONObject userJson = obj.GetField("userid");
			string userId = userJson.str;
			PlayerPrefs.SetString("deviceid", userId);
			Login();

		});
	}

}
