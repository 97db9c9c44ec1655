/*
 * Draws a circle for one frame as 20 debug line segments: the up vector is rotated about the
 * forward axis in equal steps around the center, and each pair of neighbouring points is joined.
 */
using UnityEngine;

public static class DebugUtility {

	private const int m_CircleSegments = 20;
	
	public static void DrawCircle (float radius, Vector3 centerPos, Vector3 up, Vector3 forward, Color color) {
		forward.Normalize();
		up.Normalize();
		// Each step is 360/20 = 18 degrees, and segment i runs from 18*i to 18*(i+1), so the last
		// segment ends at 360 and closes the ring.
		float segment_deg = 360f / m_CircleSegments;
		Quaternion rotation = Quaternion.AngleAxis(segment_deg, forward);
		
		Vector3 start, end;
		
		for(int i = 0; i < m_CircleSegments; i++) {
			rotation = Quaternion.AngleAxis(segment_deg*i, forward);
			start = centerPos + rotation*up*radius;
			rotation = Quaternion.AngleAxis(segment_deg*(i+1), forward);
			end = centerPos + rotation*up*radius;
			Debug.DrawLine(start, end, color);
		}
	}
}
