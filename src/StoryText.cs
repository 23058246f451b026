/*
 * Shows one story line each time set is called. The lines are split on '|' into seven entries, and
 * the position is saved in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class StoryText : MonoBehaviour{
	private Text text;
	public string prefTag;
	private string[] data;
	private string srcData = "我叫木木MuMu\n我是一只看起来很笨拙的小鸟|我的翅膀天生很小\n但是我像别的鸟一样飞得很高|听说站在高处看很美很美\n我也想去看一看|虽然每一次奋力扇动翅膀都很累\n但这又算得了什么|哪怕用尽最后一点力气\n哪怕被撞得头破血流|一次又一次\n我不会停歇|因为我是一只鸟\n我属于天空";
	private string TAGpre = "StoryText";
	void Start () {
		init ();
		set ();
	}

	void Update () {

	}

	private void init(){
		text = GetComponent<Text> ();
		data = srcData.Split (new char[] { '|' });
	}

	public void set(){
		int num = PlayerPrefs.GetInt (TAGpre + prefTag, 0);
		text.text = data [num];
		// The next index wraps modulo the line count and is saved under a key that includes
		// prefTag, so each prefTag keeps its own counter across sessions.
		num = (num + 1) % data.Length;
		PlayerPrefs.SetInt (TAGpre + prefTag, num);
	}
}
