/*
 * Reports ad events to analytics through the shared AnalyticsManager. Each method writes a log
 * entry and sends a server event built from Reporter's standard player report. The sliding-ad
 * methods use fixed messages, while the interstitial methods add placement and source parameters
 * and choose the log message by source. The event tag strings are written here as literals that
 * match the tag constants in Reporter, so changing one does not change the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using MelriRia;

public class InterstitialManager
{
    /// <summary>
    /// Each value's name is what the source parameter carries, for example APPLOVIN.
    /// </summary>
    public enum InterstitialSource {
		CHARTBOOST,
		MELRIRIA,
		APPLOVIN
	}

    public static InterstitialManager instance;

    public InterstitialManager()
    {
    }

    /// <summary>
    /// Creates the shared instance on the first call and returns the same object after that; the
    /// public constructor can still make other instances.
    /// </summary>
    public static InterstitialManager sharedManager()
    {
        if (instance == null)
        {
            instance = new InterstitialManager();
        }
        return instance;
    }

    public void reportSlidingAdCalled(IPlayer player)
    {
        AnalyticsManager.sharedManager().logEvent("MelriRia sliding ad was called");
        var report = Reporter.makeStandardReport(player);
        AnalyticsManager.sharedManager().reportEvent("SLIDING_OFFER_CALLED", report);
    }

    /// <summary>
    /// duration is sent as text, so 5 becomes "5", and the key is kept as written, space included.
    /// </summary>
    public void reportSlidingAdShown(IPlayer player, int duration)
    {
        var parameters = new Dictionary<string, string>
        {
            { "duration shown", duration.ToString() }
        };

        AnalyticsManager.sharedManager().logEvent("MelriRia sliding ad was shown");
        var report = Reporter.makeStandardReportWithParameters(player, parameters);
        AnalyticsManager.sharedManager().reportEvent("SLIDING_OFFER_SHOWN", report);
    }

    public void reportSlidingAdClicked(IPlayer player)
    {
        AnalyticsManager.sharedManager().logEvent("MelriRia sliding ad was clicked");
        var report = Reporter.makeStandardReport(player);
        AnalyticsManager.sharedManager().reportEvent("SLIDING_OFFER_CLICKED", report);
    }

    /// <summary>
    /// Only Chartboost and MelriRia get an analytics log entry, so APPLOVIN events reach the
    /// server report only.
    /// </summary>
    public void reportInterstitialCalled(IPlayer player, string placement, InterstitialSource source)
    {
    	// Neither key collides with a standard report key, so both reach the server. A colliding
    	// key would be dropped in favour of the standard value.
    	var parameters = new Dictionary<string, string>
    	{
    		{ "placement", placement },
    		{ "source", source.ToString() }
    	};

    	if(source == InterstitialSource.CHARTBOOST)
    	{
    		AnalyticsManager.sharedManager().logEvent("Chartboost interstitial was called", parameters);
    	}
    	else if(source == InterstitialSource.MELRIRIA)
    	{
    		AnalyticsManager.sharedManager().logEvent("MelriRia interstitial was called", parameters);
    	}

    	// player must be non-null, because the standard report reads its balance, device id and
    	// level.
    	var report = Reporter.makeStandardReportWithParameters(player, parameters);
        AnalyticsManager.sharedManager().reportEvent("INTERSTITIAL_CALLED", report);
    }

    /// <summary>
    /// Follows the same steps as reportInterstitialCalled, differing only in the log messages and
    /// the INTERSTITIAL_SHOWN tag.
    /// </summary>
    public void reportInterstitialShown(IPlayer player, string placement, InterstitialSource source)
    {
    	var parameters = new Dictionary<string, string>
    	{
    		{ "placement", placement },
    		{ "source", source.ToString() }
    	};

    	if(source == InterstitialSource.CHARTBOOST)
    	{
    		AnalyticsManager.sharedManager().logEvent("Chartboost interstitial was shown", parameters);
    	}
    	else if(source == InterstitialSource.MELRIRIA)
    	{
    		AnalyticsManager.sharedManager().logEvent("MelriRia interstitial was shown", parameters);
    	}

    	var report = Reporter.makeStandardReportWithParameters(player, parameters);
        AnalyticsManager.sharedManager().reportEvent("INTERSTITIAL_SHOWN", report);
    }

    /// <summary>
    /// Follows the same steps again, with the clicked messages and the INTERSTITIAL_CLICKED tag.
    /// </summary>
    public void reportInterstitialClicked(IPlayer player, string placement, InterstitialSource source)
    {
    	var parameters = new Dictionary<string, string>
    	{
    		{ "placement", placement },
    		{ "source", source.ToString() }
    	};

    	if(source == InterstitialSource.CHARTBOOST)
    	{
    		AnalyticsManager.sharedManager().logEvent("Chartboost interstitial was clicked", parameters);
    	}
    	else if(source == InterstitialSource.MELRIRIA)
    	{
    		AnalyticsManager.sharedManager().logEvent("MelriRia interstitial was clicked", parameters);
    	}

    	var report = Reporter.makeStandardReportWithParameters(player, parameters);
        AnalyticsManager.sharedManager().reportEvent("INTERSTITIAL_CLICKED", report);
    }
}
