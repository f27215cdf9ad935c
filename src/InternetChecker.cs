/*
 * Checks internet reachability by requesting a web page through WWW, once at start and again on
 * each call to callCheckNet, and stores the outcome in the static isInternetOn flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Net.NetworkInformation;
public class InternetChecker : MonoBehaviour
{	

	public static InternetChecker instance = null;
	public static bool isInternetOn;

	// Use this for initialization

	void Awake()
	{
		instance = this;
	}
	void Start ()
	{
		
		callCheckNet ();
		

            }

	public void callCheckNet()
	{

		StartCoroutine (checkInternetConnection ());
	}

	IEnumerator checkInternetConnection()
	{ 
		WWW www = new WWW("https://www.google.com");
		yield return www;
		// Any request error counts as offline. Until a request finishes, isInternetOn keeps its
		// previous value, which is false before the first check.
		if (www.error != null) {
			isInternetOn = false;
		} else {
			print ("net ON");
			isInternetOn = true;
		}
		www.Dispose();
	}
}
