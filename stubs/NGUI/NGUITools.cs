// Stand-in for NGUI: NGUITools.
using UnityEngine;

public static class NGUITools
{
	// No culling masks are kept here: the main camera sees every layer.
	public static Camera FindCameraForLayer(int layer) { return Camera.main; }

	// Outside the editor NGUI destroys at the frame's end.
	public static void DestroyImmediate(Object obj) { Object.Destroy(obj); }
}
