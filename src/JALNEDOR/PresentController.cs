/*
 * Requests present lists from the server and claims presents. Each Present method builds an
 * endpoint URL from its action name, sends the user's generateId (and, for claims, the present
 * ids) as key/value pairs, and hands the decoded reply to an optional callback. PresentSample
 * shows the call pattern when its object starts, firing both list requests without callbacks.
 */
using System;
using JALNEDOR.Json2;
using JALNEDOR;

public class PresentSample : UnityEngine.MonoBehaviour
{
    void Start()
    {
        var user = new User();

        var present = new Present();
        present.LoadPresentList(user.GenerateId);
        present.LoadPresentHistoryList(user.GenerateId);
    }
}

namespace JALNEDOR
{
	public class Present
	{
		public void LoadPresentList(string generateId, Action<PresentJson> result = null)
		{
			var url = Url.Present("LoadPresentList");
			new JsonController(
			                   url,
			                   new object[]{
									"generateId", generateId
								}
			).Start<PresentJson>(result, 0f);
		}
		public void LoadPresentHistoryList(string generateId, Action<PresentJson> result = null)
		{
			var url = Url.Present("LoadPresentHistoryList");
			new JsonController(
			                   url,
			                   new object[]{
									"generateId", generateId
								}
			).Start<PresentJson>(result, 0f);
		}
		public void GetPresent(string generateId, int presentId, Action<JsonBase> result = null)
		{
			// A single id is sent as a one-element array, so the server always receives presentId
			// in the same array form.
			this.GetPresent(generateId, new int[]{presentId}, result: result);
		}
		public void GetPresent(string generateId, int[] presentId, Action<JsonBase> result = null)
		{
			var url = Url.Present("GetPresent");
			new JsonController(
			                   url,
			                   new object[]{
									"generateId", generateId,
									"presentId", presentId
								}
			).Start<JsonBase>(result, 0f);
		}
	}
}
