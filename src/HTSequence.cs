using System;

/// <summary>
///	item playing in sequence.
/// </summary>
[Serializable()]
public class HTSequence
{
	/// <summary>
	/// The sprite sheet.
	/// </summary>
	[UnityEngine.SerializeField]
	public UnityEngine.GameObject spriteSheet;
	/// <summary>
	/// The offset compare to the first sprite of the sprite sheet.
	/// </summary>
	[UnityEngine.SerializeField]
	public UnityEngine.Vector3 offset;
	/// <summary>
	/// The waiting time between two frames.
	/// </summary>
	[UnityEngine.SerializeField]
	public float waittingTime;
	/// <summary>
	/// The color of the sprite.
	/// </summary>
	[UnityEngine.SerializeField]
	public UnityEngine.Color color;
	
	/// <summary>
	/// The sprite sheet ref.
	/// </summary>
	[UnityEngine.SerializeField]
	public UnityEngine.GameObject spriteSheetRef;
    /// <summary>
    /// The old sprite sheet ref.
    /// </summary>
    [UnityEngine.SerializeField]
    public UnityEngine.GameObject oldSpriteSheetRef;
	
	/// <summary>
	/// The play flag.
	/// </summary>
	[UnityEngine.SerializeField]
	public bool play;
	/// <summary>
	/// The folding the option of this sprite sheet.
	/// </summary>
	[UnityEngine.SerializeField]
	public bool foldOut = true;
}
