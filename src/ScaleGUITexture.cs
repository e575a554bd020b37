/*
 * Sizes the GUITexture to fill the screen's height or width while keeping the texture's aspect
 * ratio, centred horizontally at the bottom.
 */
using UnityEngine;

public class ScaleGUITexture : MonoBehaviour {
	GUITexture myGUITexture;

	// Use this for initialization
	void Start () {
		myGUITexture = transform.GetComponent<GUITexture>();

		int origImgHeight = GetComponent<GUITexture>().texture.height;
		int origImgWidth = GetComponent<GUITexture>().texture.width;
		int screenHeight = Screen.height;
		int screenWidth = Screen.width;
		
		//setting ratios
		float scrRatio = (float)screenWidth/screenHeight;
		float imgRatio = (float)origImgWidth/origImgHeight;
		int newHeight;
		int newWidth;
		
		// A 1024x768 texture on a 1920x1080 screen is narrower than the screen, so it takes the
		// full height: 1440 wide, inset 240 from the left.
		if (imgRatio <= scrRatio) {
			newHeight = screenHeight;
			newWidth = (int)(screenHeight * imgRatio);
		} else {
			newWidth = screenWidth;
			newHeight = (int)(newWidth/imgRatio);
		}
		
		float xPos = screenWidth/2 - newWidth/2;
		myGUITexture.pixelInset = new Rect(xPos, screenHeight-screenHeight, newWidth, newHeight);
	}
}
