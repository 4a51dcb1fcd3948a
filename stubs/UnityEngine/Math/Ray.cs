// Stand-in for UnityEngine.Ray (Unity engine): an origin and a unit direction.
using System.Globalization;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", origin, m_Direction);
	}
}
