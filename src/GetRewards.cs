/*
 * Builds and loads per-level reward data stored as a JSON-lines file in the streaming assets
 * folder. On Awake a template with one default entry per level is written when the file is
 * missing, and the file is then read back into allRewards. Each line holds one RewardClass written
 * by JsonUtility.
 */
using UnityEngine;
using System.IO;
public class GetRewards : MonoBehaviour {

	public RewardClass[] allRewards;
	public string rewardDataFileName="data.json";
	public int totalLevels = 25;

	void Awake(){
		if (!DoesDataExists ())
			CreateData ();
		GetData ();
	}

	public void GetData(){

		string filePath = Path.Combine (Application.streamingAssetsPath, rewardDataFileName);
		if (File.Exists (filePath)) {
			string dataAsJson = File.ReadAllText (filePath);
			string[] splited = dataAsJson.Split ('\n');
			// The writer ends every record with a newline, so splitting leaves an empty last
			// element; dropping it gives three records for "a\nb\nc\n".
			allRewards = new RewardClass[splited.Length-1];
			for (int i = 0; i < allRewards.Length; i++) {
				allRewards [i] = JsonUtility.FromJson<RewardClass> (splited [i]);
			}

		} else {
			Debug.LogError ("Cannot load game data, creating template!");
		}
	}

	public void CreateData(){
		string filePath = Path.Combine (Application.streamingAssetsPath, rewardDataFileName);
		if (!File.Exists (filePath)) {
			// Each entry keeps default numbers; only levelName is filled, e.g. index 0 becomes
			// "Level1".
			allRewards = new RewardClass[totalLevels];
			for (int i = 0; i < totalLevels; i++) {
				allRewards [i] = new RewardClass ();
				allRewards [i].levelName = "Level" + (i + 1);
			}
			string fileContent = string.Empty;
			foreach (RewardClass cls in allRewards)
				fileContent = fileContent + JsonUtility.ToJson (cls) + "\n";
			Debug.Log (fileContent);
			using (FileStream fs = new FileStream(filePath, FileMode.Create)) {
				using (StreamWriter writer = new StreamWriter(fs)) {
					writer.Write(fileContent);
					writer.Close ();
					writer.Dispose ();
				}
				fs.Close ();
				fs.Dispose ();
			}
			// The array is emptied after writing because Awake calls GetData right after, which
			// refills it from the file.
			allRewards = new RewardClass[0];
			Debug.Log ("Created Data Template!");
		}
	}

	public bool DoesDataExists(){
		string filePath = Path.Combine (Application.streamingAssetsPath, rewardDataFileName);
		if (File.Exists (filePath)) {
			return true;
		} else
			return false;
	}

	/// <summary>
	/// Clears only the loaded array; the file on disk is left unchanged.
	/// </summary>
	public void ClearData(){
		allRewards = new RewardClass[0];
	}
}

[System.Serializable]
public class RewardClass{
	public string levelName;
	public int completionReward;
	public int secondaryReward;
	public int tertiaryReward;
	public float timeFor3Stars;
	public float timeFor2Stars;
}
