using UnityEngine;

/// <summary>
/// The nitro of a garage car. NitroUpgrade raises maxVelocity, its top speed.
/// </summary>
public class VehicleNitro : MonoBehaviour {
	public float maxVelocity;
}
