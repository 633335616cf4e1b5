using UnityEngine;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdInformation.
	/// </summary>
	[System.Serializable]
	public class AdInformation
	{
		/// <summary>
		/// The ad list.
		/// </summary>
		public AdParameter[] adList;

		/// <summary>
		/// Initializes a new instance of the <see cref="JALNEDOR.Ad.AdInformation"/> class.
		/// </summary>
		public AdInformation()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JALNEDOR.Ad.AdInformation"/> class.
		/// </summary>
		/// <param name="adList"> ad list.</param>
		public AdInformation(AdParameter[] adList)
		{
			// Keeps the array reference as given.
			this.adList = adList;
		}
	}
}
