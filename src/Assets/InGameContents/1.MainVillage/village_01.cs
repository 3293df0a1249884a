using UnityEngine;

public class village_01 : MonoBehaviour {
	
	public Transform village_night;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
