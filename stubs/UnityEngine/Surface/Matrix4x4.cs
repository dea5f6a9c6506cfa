// Stands in for Unity's API: UnityEngine.Matrix4x4 (a plain value struct).
using System;

namespace UnityEngine
{
	/// <summary>A 4x4 transformation matrix, fields mRowColumn.</summary>
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		/// <summary>Sets this matrix to translation * rotation * scale.</summary>
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			m00 = (1f - 2f * (y * y + z * z)) * s.x; m01 = 2f * (x * y - z * w) * s.y; m02 = 2f * (x * z + y * w) * s.z; m03 = pos.x;
			m10 = 2f * (x * y + z * w) * s.x; m11 = (1f - 2f * (x * x + z * z)) * s.y; m12 = 2f * (y * z - x * w) * s.z; m13 = pos.y;
			m20 = 2f * (x * z - y * w) * s.x; m21 = 2f * (y * z + x * w) * s.y; m22 = (1f - 2f * (x * x + y * y)) * s.z; m23 = pos.z;
			m30 = 0f; m31 = 0f; m32 = 0f; m33 = 1f;
		}
	}
}
