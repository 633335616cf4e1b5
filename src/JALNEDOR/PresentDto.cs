/*
 * Describes one present whose start and end strings are parsed to DateTime on first read and
 * cached; PresentJson carries the list.
 */
using System;
using System.Collections.Generic;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	[Serializable]
	public class PresentDto
	{
		public int id;
		public int itemId;
		public int count;
		public string title;
		public string description;
		public string start;
		public string end;
		
		private DateTime _start;
		public DateTime Start
		{
			get
			{
				// A null or malformed start string makes DateTime.Parse throw.
				if(_start == default(DateTime)) _start = DateTime.Parse(start);
				return _start;
			}
		}
		private DateTime _end;
		public DateTime End
		{
			get
			{
				if(_end == default(DateTime)) _end = DateTime.Parse(end);
				return _end;
			}
		}
	}

	[Serializable]
	public class PresentJson : JsonBase {
		public List<PresentDto> presentList = null;
	}
}
