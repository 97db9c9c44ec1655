/*
 * Draws a circle as 20 gizmo line segments by rotating the up vector about the forward axis in
 * 18-degree steps; lines take whatever Gizmos.color is set at call time.
 */
using UnityEngine;

public static class GizmosUtility {

	private const int m_CircleSegments = 20;
	
	public static void DrawCircleGizmo (float radius, Vector3 centerPos, Vector3 up, Vector3 forward) {
		forward.Normalize();
		up.Normalize();
		float segment_deg = 360f / m_CircleSegments;
		Quaternion rotation = Quaternion.AngleAxis(segment_deg, forward);
		
		Vector3 start, end;
		
		for(int i = 0; i < m_CircleSegments; i++) {
			rotation = Quaternion.AngleAxis(segment_deg*i, forward);
			start = centerPos + rotation*up*radius;
			rotation = Quaternion.AngleAxis(segment_deg*(i+1), forward);
			end = centerPos + rotation*up*radius;
			Gizmos.DrawLine(start, end);
		}
	}
}
