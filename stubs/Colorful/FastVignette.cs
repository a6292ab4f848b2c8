// Stand-in for Colorful's FastVignette camera effect: keeps its Darkness setting.
namespace Colorful
{
	public class FastVignette : UnityEngine.MonoBehaviour
	{
		public float Darkness;
	}
}
