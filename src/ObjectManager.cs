/*
 * Pools instances of one prefab loaded from Resources under "prefabs/". Callers take objects with
 * getOne or getSome and return them by deactivating them. An object counts as free only when
 * activeInHierarchy is false, so an object whose parent is inactive is also treated as free.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ObjectManager{
	private List<GameObject> manager = new List<GameObject>();
	private UnityEngine.Object res_obj;
	private string prefabName = "";
	private int nameTag = 0;
	public ObjectManager(string prefabName){
		res_obj = Resources.Load ("prefabs/" + prefabName);
		this.prefabName = prefabName;
	}
	public List<GameObject> getActivesObject(){
		List<GameObject> resObjs = new List<GameObject> ();
		for (int i = 0; i < manager.Count; i++){
			if (manager[i].activeInHierarchy){
				resObjs.Add(manager[i]);
			}
		}
		return resObjs;
	}

	public int getActivesNum(){
		int resNum = 0;
		int len = manager.Count;
		for (int i = 0; i < len; i++){
			if (manager[i].activeInHierarchy){
				resNum++;
			}
		}
		return resNum;
	}

	public GameObject getObjectByName(string name){
		for (int i = 0; i < manager.Count; i++){
			if (manager[i].name == name){
				return manager[i];
			}
		}
		return null;
	}

	public GameObject getOne(){
		return getSome (1)[0];
	}

	/// <summary>
	/// Reuses inactive objects in list order, instantiates only the shortfall, and activates
	/// everything it returns. For example, with three pooled objects of which only the second is
	/// inactive, getSome(2) returns that object plus a new one appended at index 3.
	/// </summary>
	public GameObject[] getSome(int COUNT){
		int[] index = new int[COUNT];
		int i = 0;
		int len = manager.Count;
		for (int m = 0; m < len; m++){
			if (!manager[m].activeInHierarchy){
				index[i] = m;
				i++;
				if (i == COUNT){
					break;
				}
			}
		}
		for (int n = i; n < COUNT; n++){
			index[i] = manager.Count;
			GameObject one = (GameObject) GameObject.Instantiate (res_obj);
			// nameTag is never reset, so the generated names stay unique even after callers rename
			// objects.
			one.name = prefabName + nameTag;
			nameTag++;
			manager.Add (one);
			i++;
		}
		GameObject[] resObjs = new GameObject[COUNT];
		for (int n = 0; n < COUNT; n++){
			int index_ = index[n];
			resObjs[n] = manager[index_];
			manager[index_].SetActive(true);
		}
		return resObjs;
	}

	public void hideAll(){
		for (int i = 0; i < manager.Count; i++){
			if (manager[i].activeInHierarchy){
				manager[i].SetActive(false);
			}
		}
	}
}
