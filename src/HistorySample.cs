using UnityEngine;

public class HistorySample : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		// history
		var userHistory = new JALNEDOR.History();
		var u = new JALNEDOR.User();
		// Sends an error record for spot 1 with a generated user id.
		userHistory.InsertError(1, u.GenerateId, "test");
	}
}
