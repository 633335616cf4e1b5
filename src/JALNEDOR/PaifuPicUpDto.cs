/*
 * Holds one server-sent entry as a flat serializable record; its two date strings are parsed into
 * DateTime on first read and cached, and PaifuPicUpJson wraps the list.
 */
using System;
using System.Collections.Generic;
using JALNEDOR.Json2;
using UnityEngine;

namespace JALNEDOR
{
	[Serializable]
	public class PaifuPicUpDto
	{
		public int id;
		public string ver;
		public string description;
		public int han;
		public string data;
		public int platform;
		public int point;
		public string filterYaku;
		public string filterYakuman;
		public int manganType;
		public string insertDate;
		public string insertDatetime;
		public string userName;

		/// <summary>
		/// default(DateTime) means not parsed yet; DateTime.Parse throws on a null or malformed
		/// insertDate.
		/// </summary>
		private DateTime _insertDate = default(DateTime);
		public DateTime InsertDate
		{
			get
			{
				if(this._insertDate == default(DateTime))
				{
					this._insertDate = DateTime.Parse(this.insertDate);
				}
				return this._insertDate;
			}
		}

		private DateTime _insertDatetime = default(DateTime);
		public DateTime InsertDatetime
		{
			get
			{
				if(this._insertDatetime == default(DateTime))
				{
					this._insertDatetime = DateTime.Parse(this.insertDatetime);
				}
				return this._insertDatetime;
			}
		}
        
        /// <summary>
        /// Builds a per-entry key from the id, e.g. id 42 gives "picupview42".
        /// </summary>
        public string SavePrefs()
        {
            return "picupview" + this.id.ToString();
        }

        /// <summary>
        /// Plain concatenation with no separator, not a computed hash.
        /// </summary>
        public string ToHash()
        {
            return this.insertDatetime + this.data;
        }
	}
	
	[Serializable]
	public class PaifuPicUpJson : JsonBase
	{
		public List<PaifuPicUpDto> paifuPicUpList;
		public PaifuPicUpJson(List<PaifuPicUpDto> paifuPicUpList)
		{
			this.paifuPicUpList = paifuPicUpList;
		}
	}
}
