/*
 * Reference-counted game pause shared through one static instance. Each caller pauses under its
 * own ID. The first distinct ID stops time and raises OnPause, and time resumes with OnUnPause
 * only when the last ID is released. Calling Pause again with an ID already held, or UnPause with
 * an ID not held, changes nothing.
 */
using System;
using System.Collections.Generic;

public class PauseManager {

	public const string PAUSE_CALLER_UNIRATE = "unirate";
	public const string PAUSE_CALLER_ONEXIT = "exit";
	public const string PAUSE_CALLER_CB = "chartboost";

	private static PauseManager _instance = new PauseManager();

	private List<string> _pausers = new List<string>();

	private int _numPausers = 0;

	private event Action _onPause = null;
	public event Action OnPause {
		add {
			lock(this) {
				_onPause += value;
			}
		}
		remove {
			lock(this) {
				_onPause -= value;
			}
		}
	}

	private event Action _onUnPause = null;
	public event Action OnUnPause {
		add {
			lock(this) {
				_onUnPause += value;
			}
		}
		remove {
			lock(this) {
				_onUnPause -= value;
			}
		}
	}
	
	public static PauseManager sharedManager(){
		return _instance;
	}
	
	private bool _paused = false;
	public bool isPaused {
		get {
			return _paused;
		}
		private set {
			_paused = value;
		}
	}
	
	public void Pause(string pauserID){
		lock(this) {
			if(!_pausers.Contains(pauserID)) {
				_pausers.Add(pauserID);
				_numPausers++;
			
				if(_numPausers > 0) {
					if(!isPaused) {
						// timeScale 0 freezes time-scaled updates; OnPause fires before isPaused
						// is set, so handlers still see false.
						UnityEngine.Time.timeScale = 0f;
						if(_onPause != null) {
							_onPause();
						}
						isPaused = true;
					}
				}
			}
		}
	}
	
	public void UnPause(string pauserID){
		lock(this) {
			if(_pausers.Contains(pauserID)) {
				_pausers.Remove(pauserID);
				_numPausers--;
			
				if(_numPausers <= 0) {
					if(isPaused) {
						// The count is reset to zero before unpausing.
						_numPausers = 0;
						UnityEngine.Time.timeScale = 1f;
						if(_onUnPause != null) {
							_onUnPause();
						}
						isPaused = false;
					}
				}
			}
		}
	}
	
}
