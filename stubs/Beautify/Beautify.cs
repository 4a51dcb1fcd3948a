// Stand-in for the Beautify camera effect: the settings CameraController sets (nothing is rendered).
using UnityEngine;

namespace BeautifyEffect
{
	public class Beautify : MonoBehaviour
	{
		public bool blur;
		public float blurIntensity;
		public int pixelateAmount = 1;
	}
}
