// Replaces the Energy Bar Toolkit plug-in (not the toolkit): a bar whose value stays in its range.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int valueCurrent = 3, valueMin = 0, valueMax = 3;

	public void SetValueCurrent(int value) { valueCurrent = value < valueMin ? valueMin : value > valueMax ? valueMax : value; }
}
