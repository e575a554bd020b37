using UnityEngine;

/// <summary>
/// Keeps the Water2D component and the line renderer switched off while no camera sees this
/// object. Its own renderer stays on, since it is what reports that a camera sees it again.
/// </summary>
public class IsSeenByCamLakes : MonoBehaviour {
	
	bool IsSeenByCam;
	
	Water2D water2DComponent;
	LineRenderer lineRenderer;

	// Use this for initialization
	void Start () 
	{
		IsSeenByCam = false;
	
		water2DComponent = GetComponent<Water2D>();
		lineRenderer = GetComponent<LineRenderer>();
	}
		void OnBecameVisible() 
	{
		water2DComponent.enabled = true;
		water2DComponent.GetComponent<Renderer>().enabled = true;
		lineRenderer.enabled = true;
		
	}
	
	// OnBecameInvisible is called when the renderer is no longer visible by any camera.
	void OnBecameInvisible() 
	{
		water2DComponent.enabled = false;
		lineRenderer.enabled = false;
	}


	
}
