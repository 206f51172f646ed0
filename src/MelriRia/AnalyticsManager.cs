using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class AnalyticsManager 
	{
		private FlurryAgent flurry;
		public static AnalyticsManager instance;

		private bool disabled = false;
		// Set while reportEvent reports its own failure, so a report that fails the same way is not sent again without end.
		private bool reportingFailure = false;

		private IPlayer player;

		private readonly string ERROR_EVENT = "ERROR_EVENT";
		public AnalyticsManager ()
		{
#if !UNITY_EDITOR
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(HandleAppDomainExceptions);
			Application.RegisterLogCallback (new Application.LogCallback(OnLogCallback));
#endif
			if(!disabled)
			{
				flurry = new FlurryAgent();
			}
		}

		// Singleton!
		public static AnalyticsManager sharedManager()
		{
			if (instance == null)
			{
				instance = new AnalyticsManager();
			}
			return instance;
		}

		public void setPlayer(IPlayer player)
		{
			this.player = player;
		}

		private void HandleAppDomainExceptions (object sender, UnhandledExceptionEventArgs args)
		{
			if(args == null || args.ExceptionObject == null || !(args.ExceptionObject is System.Exception)) return;
			try
			{
				var e = (Exception)args.ExceptionObject;
				reportException(e,args.IsTerminating);
			}
			catch(Exception e){
				Debug.Log (e.Message);
			}
		}

		/// <summary>
		/// Raises the log callback event.
		/// </summary>
		/// <param name="condition">Condition.</param>
		/// <param name="stackTrace">Stack trace.</param>
		/// <param name="type">Type.</param>
		private void OnLogCallback (string condition, string stackTrace, LogType type)
		{
			switch (type) {
				case LogType.Exception:
				case LogType.Assert:
					try
					{
						reportException(condition,stackTrace);
					}
					catch(Exception e){
						Debug.Log (e.Message);
					}
				break;
			}
		}

		/// <summary>
		/// Reports the exception.
		/// </summary>
		/// <param name="condition">Condition.</param>
		/// <param name="stackTrace">Stack trace.</param>
		private void reportException(string condition, string stackTrace)
		{
			if(!disabled)
			{
				var parameters = new Dictionary<string,string>();
				parameters.Add("StackTrace",stackTrace);
				parameters.Add("Message",condition);
				flurry.logEvent(ERROR_EVENT,parameters);
				reportEvent(ERROR_EVENT,Reporter.makeStandardReportWithParameters(player,parameters));
			}
		}

		/// <summary>
		/// Reports the exception.
		/// </summary>
		/// <param name="e">The exception</param>
		/// <param name="terminating">If set to <c>true</c> terminating.</param>
		private void reportException(Exception e, bool terminating)
		{
			if(!disabled)
			{
				var parameters = new Dictionary<string,string>();
				parameters.Add("StackTrace",e.StackTrace);
				parameters.Add("isTerminating",terminating.ToString());
				parameters.Add("Message",e.Message);
				parameters.Add("Source",e.Source);
				flurry.logEvent(ERROR_EVENT,parameters);
				reportEvent(ERROR_EVENT,Reporter.makeStandardReportWithParameters(player,parameters));
			}
		}

		public void startSession()
		{
			if(!disabled)
			{
                flurry.onStartSession(GameConfig.data.FLURRY_API_KEY);
			}
		}

		public void endSession()
		{
			if(!disabled)
			{
				flurry.onEndSession();
			}
		}

		public void reportEvent(string event_tag, Dictionary<string, string> parameters)
		{
			try{
				if(!disabled)
				{
					//collect params
					ServerRequest sr = ServerRequest.createRequest();
					sr.addField("event_tag",event_tag);
					foreach(var key in parameters.Keys)
					{
						sr.addField(key,parameters[key]);
					}
					sr.sendRequest("reportevent.php", (WWW www) => {});
				}
			}
			catch(Exception e){
				if(reportingFailure) return;
				reportingFailure = true;
				Dictionary<string,string> crashParameters = new Dictionary<string, string>();
				crashParameters.Add("message",e.Message);
				flurry.logEvent("reportEvent crash AnalyticsManager", crashParameters);
				Debug.LogException(e);
				reportException(e,false);
				reportingFailure = false;
			}
		}

		public void logEvent(string log)
		{
			Debug.Log(log);
			if(!disabled)
			{
				flurry.logEvent(log);
			}
		}

		public void logEvent(string log, Dictionary<string, string> parameters)
		{
			if(!disabled)
			{
				flurry.logEvent(log,parameters);
			}
		}
	}
}
