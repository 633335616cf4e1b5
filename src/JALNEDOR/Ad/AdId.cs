/*
 * Holds serialized per-platform ad unit ids; Id always returns android.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
	[System.Serializable]
	public class AdId
	{
		[SerializeField]
		protected string android;
		[SerializeField]
		protected string iOS;

		public string Id
		{
			get
			{
				return android;
			}
		}
	}
}
