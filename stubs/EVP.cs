// Stand-in for the vehicle physics kit (EVP): a plain VehicleController holding the two values that
// the garage upgrades raise. It drives nothing.
namespace EVP
{
	public class VehicleController : UnityEngine.MonoBehaviour
	{
		public float maxDriveForce, maxSpeedForward;
	}
}
