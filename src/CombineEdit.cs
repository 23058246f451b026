/*
 * Previews a layout of props, where each entry is a "type,x,y" string. Each frame, Update hides
 * all four object pools. It then takes one object from the pool that matches each valid entry's
 * type and moves it to that entry's x and y. inputDo loads entries from quoted text in inputData,
 * and outputData logs the current entries as list-building code. Start must run first, because it
 * creates the pools and the entry array.
 */
using UnityEngine;

public class CombineEdit : MonoBehaviour
{
	/// <summary>
	/// Start fills eight slots with ",,", which the parser skips because all three parts are empty.
	/// </summary>
	public string[] editData;

	private string[] data;
	public string inputData;

	private ObjectManager propMoneyManager;
	private ObjectManager propWingsManager;
	private ObjectManager propKnivesManager;
	private ObjectManager propMaxManager;

	private string PREF_inputData="inputData";

	private void Start ()
	{
		editData = new string[8];
		for (int i = 0; i < editData.Length; i++) {
			editData [i] = ",,";
		}
		propMoneyManager = new ObjectManager ("propMoney");
		propWingsManager = new ObjectManager ("propWings");
		propKnivesManager = new ObjectManager ("propKnives");
		propMaxManager = new ObjectManager ("propMax");
		inputData=PlayerPrefs.GetString (PREF_inputData, string.Empty);
	}

	private void Update ()
	{
		// This compares array references, so element edits are already shared, and only a newly
		// assigned array changes data.
		if (data != editData) {
			data = editData;
		}
		showObjects ();
	}

	private void showObjects ()
	{
		propMoneyManager.hideAll ();
		propWingsManager.hideAll ();
		propKnivesManager.hideAll ();
		propMaxManager.hideAll ();

		// Valid entries are packed at the front, and the skipped ones leave null slots at the end,
		// which the second loop passes over.
		int countNum = data.Length;
		CombineData.DataSingle[] dataSingles = new CombineData.DataSingle[countNum];
		int no = 0;
		foreach (string str in data) {
			string[] arr = str.Split (new char[]{ ',' });
			// For example, "1,2.5,-3" places type 1 at (2.5, -3), while ",," and "2,-,4" are
			// dropped. Non-numeric parts such as "a,1,1" make Parse throw.
			if (arr.Length != 3 || arr [0] == string.Empty || arr [1] == string.Empty || arr [2] == string.Empty || arr [1] == "-" || arr [2] == "-") {
				continue;
			}
			CombineData.DataSingle single = new CombineData.DataSingle ();
			single.type = int.Parse (arr [0]);
			single.pos = new Vector2 (float.Parse (arr [1]), float.Parse (arr [2]));
			dataSingles [no] = single;
			no++;
		}
		foreach (CombineData.DataSingle dataSingle in dataSingles) {
			if (dataSingle == null) {
				continue;
			}

			GameObject go = null;

			// Type -1 marks an entry that places nothing; any type outside -1 to 4 leaves go null
			// and is skipped.
			if (dataSingle.type == -1) {
				continue;
			} else if (dataSingle.type == 1) {
				go = propMoneyManager.getOne ();
			} else if (dataSingle.type == 2) {
				go = propWingsManager.getOne ();
			} else if (dataSingle.type == 3) {
				go = propKnivesManager.getOne ();
			} else if (dataSingle.type == 4) {
				go = propMaxManager.getOne ();
			}
			if (go == null) {
				continue;
			}
			go.transform.position = new Vector2 (dataSingle.pos.x, dataSingle.pos.y);
		}

	}

	public void outputData ()
	{
		string rs = string.Empty;
		rs += "list.Add (new string[] {\n";
		foreach (string str in data) {
			string[] arr = str.Split (new char[]{ ',' });
			// Unlike showObjects, this keeps entries whose coordinates are "-".
			if (arr.Length != 3 || arr [0] == string.Empty || arr [1] == string.Empty || arr [2] == string.Empty) {
				continue;
			}
			rs += "\"" + str + "\",\n";
		}

		// output1 ends with a "-1,0,0" entry, which showObjects places nothing for. output2 is the
		// same list without it.
		string output1 = rs + "\"-1,0,0\",\n});";
		string output2 = rs + "});";
		Debug.Log (output1);
		Debug.Log (output2);
	}

	public void inputDo(){
		// The text is saved before parsing, and Start reloads it next session.
		PlayerPrefs.SetString (PREF_inputData, inputData);
		// Quoted contents land at odd indices. For example, "1,2,3","4,5,6" splits into five
		// parts, and 5/2 = 2 entries are taken from indices 1 and 3.
		string[] temp = inputData.Split (new char[]{ '"' });
		editData = new string[temp.Length / 2];
		for (int i = 0; i < editData.Length; i++) {
			editData [i] = temp [2 * i + 1];
		}
		data = editData;
		showObjects ();
	}

}
