using UnityEngine;

/// <summary>
/// Moves the platform player by its velocity under gravity each frame, stands it on the solid
/// ground below and lets it jump only from the ground.
/// </summary>
public class CharacterControllerEvsanor : MonoBehaviour {
	public class ControllerState {
		public bool IsGrounded;
	}
	
	public float Gravity = -25f;
	public float JumpMagnitude = 12f;
	
	// How far inside its own box the ground ray starts.
	const float Skin = 0.1f;
	
	Vector2 _velocity;
	
	public ControllerState State { get; private set; }
	public Vector2 Velocity { get { return _velocity; } }
	public bool CanJump { get { return State.IsGrounded; } }
	
	void Awake () {
		State = new ControllerState();
	}
	
	public void SetHorizontalForce(float x) {
		_velocity.x = x;
	}
	
	public void Jump() {
		_velocity.y = JumpMagnitude;
		State.IsGrounded = false;
	}
	
	void Update () {
		_velocity.y += Gravity * Time.deltaTime;
		Vector3 move = new Vector3(_velocity.x, _velocity.y, 0) * Time.deltaTime;
		
		Collider2D box = GetComponent<Collider2D>();
		float footY = transform.position.y + box.offset.y - box.size.y / 2;
		Vector2 origin = new Vector2(transform.position.x + box.offset.x, footY + Skin);
		
		State.IsGrounded = false;
		if (_velocity.y <= 0) {
			RaycastHit2D hit = Physics2D.Raycast(origin, new Vector2(0, -1), Skin - move.y);
			if (hit) {
				move.y = hit.point.y - footY;
				_velocity.y = 0;
				State.IsGrounded = true;
			}
		}
		transform.position = transform.position + move;
	}
}
