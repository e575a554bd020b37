/*
 * Plain data record holding two GameObjects, a float and a local position.
 */
using UnityEngine;

/// <summary>
/// Lets Unity save these public fields when embedded in serialized components.
/// </summary>
[System.Serializable]
public class Cloud1
{

    public float m_MoveSpeed;
    public GameObject m_Cloud;
    public GameObject m_CloudFollower;
    public Vector3 m_OriginalLocalPos;

}
