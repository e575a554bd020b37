using UnityEngine;

public class SmokeMonster : MonoBehaviour {
	private GameObject Player;
	Vector3 position;
	float speed;
	// Use this for initialization
	void Start () {
		Player = GameObject.FindGameObjectWithTag("PlayerFly");
		// Starts 5 units behind the player; only x follows afterwards.
		position = new Vector3(Player.transform.position.x-5f, 2f, -4.3f);
		if(MadLevelManager.MadLevel.currentLevelName == "Level 5")
			speed = 1f;
		else
			speed = 2f;
	}
	
	// Update is called once per frame
	void Update () {
		// A player that has already been destroyed counts as false.
		if(PlayerFly.enableMovement && Player) {
			position.x = Mathf.Lerp(position.x, Player.transform.position.x, Time.deltaTime*speed);
			transform.position = position;
			}
		}
}
