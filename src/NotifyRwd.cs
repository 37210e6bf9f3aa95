/*
 * Shows a notification marker with a pulsing circle when at least one whole day has passed since
 * the date stored under PlayDate. A coroutine repeats the check every 10 seconds for the object's
 * lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class NotifyRwd : MonoBehaviour {

	public GameObject notifyObj;
    public GameObject circle;

	private int dateCount;
	private DateTime oldDate;
	private string newDates ;

	void Awake(){
		dateCount = PlayerPrefs.GetInt ("datecount");
		notifyObj.SetActive (false);
	}

	IEnumerator Start(){
		
		while (true) {
			
			dayCheck();

			yield return new WaitForSeconds (10);
		}
	}

	private void dayCheck(){

		string storedDate = PlayerPrefs.GetString ("PlayDate");
		oldDate = new DateTime ();//clear
		if(storedDate == string.Empty || storedDate == null){
			// if no day stored. save today
			oldDate = DateTime.Now;
		} else {
			// Convert.ToDateTime parses with the current culture, so the stored string must be in
			// a format it accepts.
			oldDate = Convert.ToDateTime (storedDate);
		}
		DateTime Newdate = DateTime.Now;
		newDates = Convert.ToString (Newdate);//save new day
		// With no stored date, oldDate is now, so the gap is zero and only the empty-string test
		// shows the marker. Days counts whole days: a 23-hour gap gives 0 and hides the marker,
		// while 25 hours gives 1 and shows it.
		if (Newdate.Subtract (oldDate).Days >= 1 || storedDate == string.Empty) {
			notifyObj.SetActive (true);
            circle.SetActive(true);
            iTween.ScaleTo(circle, iTween.Hash("scale", Vector3.one*0.55f, "time", 0.25f, "looptype", iTween.LoopType.loop));
        } else {
			notifyObj.SetActive (false);
            circle.SetActive(false);
        }
	}
}
