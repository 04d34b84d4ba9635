/*
 * Keeps an oxygen count that refills by one every recoverTime minutes, even while the game is
 * closed. It saves the count under Oxygen and the start of the current refill period under
 * NextOxygen in PlayerPrefs. Start and Update turn elapsed time into gained units and move the
 * period start forward, while AddOxygen and ConsumeOxygen change the saved count directly. Two
 * flags, keyed with FBController.fbID, raise the cap from 6 to 10 and shorten the period from 10
 * to 6 minutes. The static instance lets the purchase windows add oxygen.
 */
using UnityEngine;
using System;

public class OxygenController : MonoBehaviour {
	public tk2dTextMesh oxygen;
	public tk2dTextMesh time;
	public tk2dTextMesh buyContent;
	
	string lastTime;
	TimeSpan timeSpan;
	int minutes;
	int seconds;
	
	public static OxygenController instance;
	
	void Awake() {
		instance = this;	
	}
	
	int oxygenNum = 0;
	float recoverTime = 10f;
	int oxygenMax = 6;
	void Start() {
		lastTime = PlayerPrefs.GetString("NextOxygen", new DateTime(2013, 7, 29, 14, 0, 0).ToString());
		recoverTime = PlayerPrefs.GetInt(FBController.fbID + "OxygenSupplement", 0) == 1 ? 6f : 10f;
		timeSpan = DateTime.Now - Convert.ToDateTime(lastTime);
		oxygenMax = PlayerPrefs.GetInt(FBController.fbID + "OxygenBottleMax", 0) == 1 ? 10 : 6;
		// Example: with a 10-minute period, a saved count of 2 and 25.5 minutes elapsed,
		// (int)(25.5 / 10) is 2, so the count becomes 4, clamped to 0..oxygenMax.
		oxygenNum = Mathf.Clamp((int)(timeSpan.TotalMinutes / recoverTime) + PlayerPrefs.GetInt("Oxygen", 5), 0, oxygenMax);
		PlayerPrefs.SetInt("Oxygen", oxygenNum);
		// Moves the period start back by the unfinished part of the period, which is 5 minutes and
		// 30 seconds in that example, so the next unit comes in 4:30 rather than after a full
		// period.
		lastTime = DateTime.Now.AddMinutes(-(int)(timeSpan.TotalMinutes%recoverTime)).AddSeconds(-timeSpan.Seconds).ToString();
		PlayerPrefs.SetString("NextOxygen", lastTime);
		oxygen.text = oxygenNum.ToString();
		oxygen.Commit();
		if(oxygenNum==oxygenMax) {
			time.text = "MAX";
			time.Commit();
			buyContent.text = "Max   Oxygen!";
			buyContent.Commit();
		}
	}
	
	void Update() {
		// At the cap the countdown stops and lastTime is not advanced; ConsumeOxygen restarts the
		// countdown.
		if(oxygenNum == oxygenMax)
			return;
		timeSpan = Convert.ToDateTime(lastTime).AddMinutes(recoverTime) - DateTime.Now;
		minutes = timeSpan.Minutes;
		seconds = timeSpan.Seconds;
		time.text = minutes.ToString()+":"+seconds.ToString("D2");
		time.Commit();
		buyContent.text = "Recevery   time   :  ("+time.text+")";
		buyContent.Commit();
		// Runs when the countdown reaches zero or goes negative, and repeats Start's arithmetic so
		// that every whole period missed is credited at once.
		if(minutes<=0 && seconds<=0) {
			timeSpan = DateTime.Now - Convert.ToDateTime(lastTime);
			oxygenNum = Mathf.Clamp((int)(timeSpan.TotalMinutes / recoverTime) + PlayerPrefs.GetInt("Oxygen", 5), 0, oxygenMax);
			PlayerPrefs.SetInt("Oxygen", oxygenNum);
			lastTime = DateTime.Now.AddMinutes(-(int)(timeSpan.TotalMinutes%recoverTime)).AddSeconds(-timeSpan.Seconds).ToString();
			PlayerPrefs.SetString("NextOxygen", lastTime);
			oxygen.text = oxygenNum.ToString();
			oxygen.Commit();
			if(oxygenNum==oxygenMax) {
				time.text = "MAX";
				time.Commit();
				buyContent.text = "Max   Oxygen!";
				buyContent.Commit();
			}
		}
	}


	public void AddOxygen(int supplement) {
		// Units above the cap are lost: with a cap of 6 and 3 saved, adding 10 gives 6.
		oxygenNum = Mathf.Clamp(supplement + PlayerPrefs.GetInt("Oxygen", 5), 0, oxygenMax);
		PlayerPrefs.SetInt("Oxygen", oxygenNum);
		oxygen.text = oxygenNum.ToString();
		oxygen.Commit();
		if(oxygenNum==oxygenMax) {
			time.text = "MAX";
			time.Commit();
			buyContent.text = "Max   Oxygen!";
			buyContent.Commit();
		}
	}
	
	public int GetOxygen() {
		return PlayerPrefs.GetInt("Oxygen", 5);
	}
	
	public void ConsumeOxygen() {
		// Because lastTime is not advanced while the count is full, it is reset to now before the
		// first unit is spent; otherwise Update would at once credit back the time spent full.
		if(oxygenNum == oxygenMax) {
			lastTime = DateTime.Now.ToString();
			PlayerPrefs.SetString("NextOxygen", lastTime);
		}
		oxygenNum = Mathf.Clamp(PlayerPrefs.GetInt("Oxygen", 5)-1, 0, oxygenMax);
		PlayerPrefs.SetInt("Oxygen", oxygenNum);
		oxygen.text = oxygenNum.ToString();
		oxygen.Commit();
	}

	public void SetOxygenBottleMax() {
		// Call after the bottle flag changes; apart from this, the cap is read only in Start.
		oxygenMax = PlayerPrefs.GetInt(FBController.fbID + "OxygenBottleMax", 0) == 1 ? 10 : 6;
	}
	public void SetOxygenSupplement() {
		recoverTime = PlayerPrefs.GetInt(FBController.fbID + "OxygenSupplement", 0) == 1 ? 6f : 10f;
	}
}
