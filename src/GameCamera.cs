using UnityEngine;
using System.Collections;

/// <summary>
/// Follows its target in x and y at its own z. At the approach to the finish it stops following,
/// while isZoomed it closes in on the target, and ResetCamLocationAndRotation brings it back.
/// </summary>
public class GameCamera : MonoBehaviour {
	public static bool isZoomed;
	
	Transform target;
	bool endApproaching;
	Camera cam;
	
	void Awake () {
		cam = GetComponent<Camera>();
		isZoomed = false;
	}
	
	public void SetTarget(Transform newTarget) {
		target = newTarget;
	}
	
	public void SetEndApproaching() {
		endApproaching = true;
	}
	
	void LateUpdate () {
		if (!target)
			return;
		
		Vector3 targetPosition = new Vector3(target.position.x, target.position.y, transform.position.z);
		if (isZoomed) {
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * 2);
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 3f, Time.deltaTime * 2);
		} else if (!endApproaching) {
			transform.position = targetPosition;
		}
	}
	
	public IEnumerator ResetCamLocationAndRotation() {
		float startTime = Time.time;
		
		while (Time.time < startTime + 1f) {
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 5f, 0.1f);
			yield return null;
		}
		cam.orthographicSize = 5f;
		transform.eulerAngles = Vector3.zero;
		endApproaching = false;
	}
}
