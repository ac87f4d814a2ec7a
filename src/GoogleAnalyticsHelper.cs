using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public sealed class GoogleAnalyticsHelper {
	
	
	private static readonly GoogleAnalyticsHelper instance = new GoogleAnalyticsHelper();
	
	public static GoogleAnalyticsHelper Instance {
        get {
            return instance;
        }
    }
	private string accountid;
	private string domain;
	
	private Queue<string> requestQueue;
	private string platformCategory;

    public void Settings(string accountid, string domain){
		
		this.domain = domain;
		this.accountid = accountid;
		
		this.requestQueue = new Queue<string>();
		this.platformCategory = "android";
		
	}
	
	public void LogPage(string page){
		LogEvent(page, string.Empty, string.Empty, string.Empty, 0);
	}
	
	/// <summary>
	/// Whatever category the caller passes is replaced by the platform category from Settings, so
	/// only a non-empty action turns the hit into an event.
	/// </summary>
	public void LogEvent(string page, string category, string action, string opt_label, int opt_value){
		
		category = this.platformCategory;

		if(string.IsNullOrEmpty(domain)) {
			Debug.Log("GoogleAnalytics settings not set!");
			return;
		}
		
		long clientid = UnityEngine.Random.Range(10000000,99999999);
		long extractRandom = UnityEngine.Random.Range(1000000000,2000000000);
		
		long timeSTAMP = GetEpochTime();
		// Pre-escaped '=' and '|' keep these characters inside the cookie values instead of
		// splitting the query string into extra parameters.
		string equalSTR = "%3D";
		string pipeSTR = "%7C";
		
		string ampSTR = "&";
		string setEQ = "=";
		
		string utmcookie = clientid + "." + extractRandom +"."+timeSTAMP+"."+timeSTAMP+"."+timeSTAMP+".2" + WWW.EscapeURL(";") + WWW.EscapeURL("+");
		
		
		string utmccn = "utmcsr" + equalSTR + "(direct)" + pipeSTR + "utmccn" + equalSTR + "(direct)" + pipeSTR + "utmcmd" + equalSTR + "(none)"+ WWW.EscapeURL(";");
		
		string utmz =  clientid + "." + timeSTAMP + ".2.2.2." + utmccn;
		
		
		// An empty page name falls back to the name of the currently loaded scene.
		if(page.Length == 0) {
			page = Application.loadedLevelName;
		}
		
		
		Dictionary<string,string> gaKeys = new Dictionary<string,string>();
		
		gaKeys.Add("utmwv","4.6.5");
		gaKeys.Add("utmn", extractRandom.ToString());
		gaKeys.Add("utmhn",WWW.EscapeURL(domain));
		gaKeys.Add("utmcs", "ISO-8859-1");
		gaKeys.Add("utmsr", Screen.currentResolution.width.ToString() + "x" + Screen.currentResolution.height.ToString());
		gaKeys.Add("utmsc", "24-bit");
		gaKeys.Add("utmul", "nl");
		gaKeys.Add("utmje", "0");
		gaKeys.Add("utmfl", "-");
		gaKeys.Add("utmdt", WWW.EscapeURL(page));
		gaKeys.Add("utmhid",extractRandom.ToString());
		gaKeys.Add("utmr","-");
		gaKeys.Add("utmp", WWW.EscapeURL(page));
		gaKeys.Add("utmac", this.accountid);
		gaKeys.Add("utmcc", "__utma" + equalSTR + utmcookie + "__utmz" + equalSTR + utmz);
		
		if(category.Length > 0 && action.Length > 0) {
		
			// With action "tap", label "play" and value 3 this gives 5(android*tap*play)(3);
			// without a label the value is dropped and the result ends at 5(android*tap).
			string utme = "5(" + category + "*" + action;
			
			if(opt_label.Length > 0) {
				utme += "*" + opt_label + ")(" + opt_value.ToString() +")";
			} else {
				utme += ")";
			}
			
			gaKeys.Add("utme",utme);
			gaKeys.Add("utmt", "event");
		}
		
		
		ArrayList request = new ArrayList();
		
		foreach(KeyValuePair<string,string> parameter in gaKeys) {
			request.Add(parameter.Key + setEQ + parameter.Value);
		}
		
		string page_request = "http://www.google-analytics.com/__utm.gif?" + String.Join(ampSTR,(string[])request.ToArray(typeof(string)));
		
		this.requestQueue.Enqueue(page_request);
		this.FlushQueue();
		
	}
	
	public void FlushQueue() {
		foreach(string url in requestQueue) {
			new WWW(url);
		}
		// Clearing after the loop drops every URL, since constructing each WWW has already started
		// its request.
		requestQueue.Clear();
	}

	
	private long GetEpochTime(){
		DateTime currentDate = System.DateTime.Now;
		DateTime epochDate = Convert.ToDateTime("1/1/1970 0:00:00 AM");
		
		TimeSpan diff = currentDate.Subtract(epochDate);
		
		// Counts whole seconds since 1970-01-01 by the local clock: 1 day 2 h 3 min 4 s gives
		// 26*3600 + 3*60 + 4 = 93784.
		return (diff.Days * 24 + diff.Hours) * 60 * 60 + diff.Minutes * 60 + diff.Seconds;
	}

}
