using UnityEngine;

public class BackgroundConnectionView : MonoBehaviour {
	private MeshFilter _MeshFilter;
	
	private void Awake() {
		// Find local comps
		_MeshFilter = GetComponent<MeshFilter>();
	}
	
	/// <summary>
	/// Assigned in Start, after every Awake has run, so GameView is initialised first.
	/// </summary>
	private void Start() {
		// Init relevant data for this cell
		_MeshFilter.mesh = MonoSingleton<GameView>.Instance.GetBackgroundConnectionMesh();
	}
}
