/*
 * Loads the LevelSelect scene in the background and each frame shows its progress on a bar and two
 * percentage labels, cut down to a whole percent.
 */
using UnityEngine;
using System.Collections;

public class LoadingBarToSelectScreen : MonoBehaviour {
	public UIProgressBar bar;	public UILabel LablePercentage;	public UILabel LablePercentage2;
	
	private AsyncOperation async;

	void Start()
	{
		StartCoroutine(DisplayLoadingScreen());
	}

	IEnumerator DisplayLoadingScreen()
	{
        async = Application.LoadLevelAsync("LevelSelect"); 
		while (!async.isDone) {
			yield return null;
		}
	}
	
	void Update() {
		if(async != null) {
			bar.value = async.progress;
			// Both labels get the same text, e.g. progress 0.3 shows "30%".
			LablePercentage.text = ((int)(bar.value*100)).ToString()+"%";			LablePercentage2.text = ((int)(bar.value*100)).ToString()+"%";
		}
		
	}
}
