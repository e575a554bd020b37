/*
 * Loads the scene named by the LevelSelected PlayerPrefs entry, written as "Level N" on level
 * select, in the background, and each frame shows its progress on a bar and two percentage labels.
 */
using UnityEngine;
using System.Collections;

public class LoadingBarToLevel : MonoBehaviour {
	
	public UIProgressBar bar;	public UILabel LablePercentage;	public UILabel LablePercentage2;
	
	private AsyncOperation async;

	void Start()
	{
		StartCoroutine(DisplayLoadingScreen());
	}

	IEnumerator DisplayLoadingScreen()
	{
        async = Application.LoadLevelAsync(PlayerPrefs.GetString("LevelSelected")); 
		while (!async.isDone) {
			yield return null;
		}
	}
	
	void Update() {
		if(async != null) {
			bar.value = async.progress;
			// Progress is cut down to a whole percent, e.g. 0.456 shows "45%".
			LablePercentage.text = ((int)(bar.value*100)).ToString()+"%";			LablePercentage2.text = ((int)(bar.value*100)).ToString()+"%";
		}
	}
}
