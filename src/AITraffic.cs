/*
 * At startup, points this object's NavMeshAgent at objetive's current position; later target moves
 * aren't followed.
 */
using UnityEngine;

public class AITraffic : MonoBehaviour {
	NavMeshAgent agent;
	public Transform objetive;
	
	// Use this for initialization
	void Start () {
		agent = GetComponent<NavMeshAgent>();
		agent.SetDestination(new Vector3(objetive.position.x,objetive.position.y, objetive.position.z));
	}
}
