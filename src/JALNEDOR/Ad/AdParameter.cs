using UnityEngine;
using System;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdParameter.
	/// </summary>
	[System.Serializable]
	public class AdParameter
	{
		/// <summary>
		/// ID.
		/// </summary>
		public int id;
		/// <summary>
		/// Spot.
		/// </summary>
		public int spot;
		/// <summary>
		/// Banner = 0, Interstitial = 1.
		/// </summary>
		public int type;
		/// <summary>
		/// Active flag.
		/// </summary>
		public bool active;
		/// <summary>
		/// Percent.
		/// </summary>
		public int percent;
		/// <summary>
		/// Reward.
		/// </summary>
		public int reward;

		/// <summary>
		/// Language.
		/// </summary>
		public string language;

		/// <summary>
		/// The judge language cache.
		/// </summary>
		private bool? _judgeLanguage;

		/// <summary>
		/// Result is cached on first call, so later language changes are ignored. language is
		/// comma-separated; an entry matches when it is the lowercased system language name.
		/// </summary>
		public bool JudgeLanguage()
		{
			if(_judgeLanguage != null)
			{
				return _judgeLanguage.Value;
			}

			_judgeLanguage = false;

			if(string.IsNullOrEmpty(language))
			{
				_judgeLanguage = true;
			}
			else
			{
				var languages = language.Split(',');
				var currentLanguage = Application.systemLanguage.ToString().ToLower();
				int executeCount = 0;

				for(int i = 0, iMax = languages.Length; i < iMax; i++)
				{
					var lang = languages[i];
					if(string.IsNullOrEmpty(lang)) continue;

					// Entries with "!" are skipped and do not count toward executeCount.
					if(!lang.Contains("!"))
					{
						if(lang.Trim().ToLower() == currentLanguage)
						{
							_judgeLanguage = true;
							break;
						}
						++executeCount;
					}
				}

				// No entry matched: a list of "!" entries only allows every language.
				if(_judgeLanguage == false)
				{
					if(executeCount == 0)
					{
						_judgeLanguage = true;
					}
					else
					{
						_judgeLanguage = false;
					}
				}
			}

			return _judgeLanguage.Value;
		}
	}
}
