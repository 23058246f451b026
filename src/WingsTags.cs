/*
 * Keeps exactly num wing tags showing in rows of ten inside go_container, using a pool of objects.
 * Missing indices get new tags, and tags whose index is num or higher drop away.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class WingsTags : MonoBehaviour {
	private ObjectManager tagsManager;
	public GameObject go_container;
	private string nameTag = "wingtag";
	void Start () {
	
	}

	void Update () {
	
	}

	public void set(int num){
		if (tagsManager == null) {
			tagsManager = new ObjectManager ("wings_tag");
		}
		if (!go_container.activeInHierarchy) {
			return;
		}
		//arise
		for (int i = 0; i < Mathf.Ceil((float)num/10); i++) {
			for (int y = 0; y < 10 && (i * 10 + y) < num; y++){
				int index = i * 10 + y;
				GameObject go = tagsManager.getObjectByName(nameTag + index);
				if (go == null || !go.activeInHierarchy){
					add(index);
				}
			}
		}
		//drop
		List<GameObject> actives = tagsManager.getActivesObject ();
		foreach(GameObject active in actives){
			if (!active.name.Contains("drop")){
				// Names take the form "wingtag" plus an index, and the index is parsed back from
				// that name.
				int index = int.Parse(active.name.Substring(nameTag.Length));
				if (index >= num){
					// Renaming a tag removes it from getObjectByName lookups and from later drop
					// passes. The tag stays active until its drop animation finishes.
					active.name = nameTag + "drop";
					active.GetComponent<WingsTag>().drop();
				}
			}
		}
	}

	private void add(int index){
		GameObject go = tagsManager.getOne ();
		go.name = nameTag + index;
		go.transform.SetParent (go_container.transform);
		go.transform.localPosition = getPos (index) + new Vector2(0, 200);
		go.transform.localScale = Vector3.one;
		go.GetComponent<WingsTag> ().add (getPos (index));
	}

	/// <summary>
	/// Columns are spaced 10 apart, from x = -67 at column 0 to x = 23 at column 9. Each row is 35
	/// lower; for example, index 23 lands at (-17, -70).
	/// </summary>
	private Vector2 getPos(int index){
		//initial offset + one's width * ( column index - half num of one line ), row offset by y index
		return new Vector2 (-22f + 10 * (index % 10 - 4.5f), -index / 10 * 35);
	}
}
