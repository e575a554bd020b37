using UnityEngine;

/// <summary>
/// A text on screen, drawn with a named GUI style where its positioner says, frame by frame, and
/// removed when the positioner is done.
/// </summary>
public class FloatingText : MonoBehaviour {
	string text;
	string style;
	IFloatingTextPositioner positioner;
	Vector2 position;
	
	public static void Show(string text, string style, IFloatingTextPositioner positioner) {
		FloatingText floatingText = new GameObject("FloatingText").AddComponent<FloatingText>();
		floatingText.text = text;
		floatingText.style = style;
		floatingText.positioner = positioner;
	}
	
	void Update () {
		if (!positioner.GetPosition(ref position, Time.deltaTime))
			Destroy(gameObject);
	}
	
	void OnGUI () {
		GUI.Label(new Rect(position.x, position.y, 300, 60), text, style);
	}
}

/// <summary>
/// Moves a floating text in screen pixels, y down from the top; false when the text is done.
/// </summary>
public interface IFloatingTextPositioner {
	bool GetPosition(ref Vector2 position, float deltaTime);
}

/// <summary>
/// Starts at the camera's screen point of a world position and rises at speed pixels a second for
/// timeToLive seconds.
/// </summary>
public class FromWorldPointTextPositioner : IFloatingTextPositioner {
	Vector2 start;
	float timeToLive;
	float speed;
	float elapsed;
	
	public FromWorldPointTextPositioner(Camera camera, Vector3 worldPosition, float timeToLive, float speed) {
		Vector3 screenPoint = camera.WorldToScreenPoint(worldPosition);
		start = new Vector2(screenPoint.x, Screen.height - screenPoint.y);
		this.timeToLive = timeToLive;
		this.speed = speed;
	}
	
	public bool GetPosition(ref Vector2 position, float deltaTime) {
		elapsed += deltaTime;
		position = new Vector2(start.x, start.y - elapsed * speed);
		return elapsed < timeToLive;
	}
}

/// <summary>
/// Starts at the centre of the screen and rises at speed screen heights a second until it leaves
/// the screen.
/// </summary>
public class CenteredTextPositioner : IFloatingTextPositioner {
	float speed;
	float rise;
	
	public CenteredTextPositioner(float speed) {
		this.speed = speed;
	}
	
	public bool GetPosition(ref Vector2 position, float deltaTime) {
		rise += speed * deltaTime;
		position = new Vector2(Screen.width / 2f, Screen.height * (0.5f - rise));
		return position.y > 0;
	}
}
