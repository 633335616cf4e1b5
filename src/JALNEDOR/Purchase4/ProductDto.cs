/*
 * Describes a sale product from the server, with optional time-of-day and date-time bounds kept as
 * strings and turned into TimeSpan or DateTime on first read; ProductJson carries the list. An
 * empty string yields the default value, which also serves as the "not parsed yet" marker for the
 * caches.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4
{
    [Serializable]
    public class ProductDto
    {
        public int id;
        public string productId;
        public int volume;
        public int price;
        public int weekday;
        public string startTime;
        public string endTime;
        public string startDateTime;
        public string endDateTime;

        private readonly TimeSpan _timeSpan = default(TimeSpan);
        private readonly DateTime _dateTime = default(DateTime);

        private TimeSpan _startTime = default(TimeSpan);
        private TimeSpan _endTime = default(TimeSpan);
        private DateTime _startDateTime = default(DateTime);
        private DateTime _endDateTime = default(DateTime);

        public TimeSpan StartTime
        {
            get
            {
                if (string.IsNullOrEmpty(this.startTime)) return this._timeSpan;
                // Example: "10:30" parses to 10h30m and is cached; "00:00" parses to
                // TimeSpan.Zero, equal to the marker, so it is parsed again on every read with the
                // same result. A malformed string throws FormatException.
                if (this._startTime == this._timeSpan) this._startTime = TimeSpan.Parse(this.startTime);
                return this._startTime;
            }
        }
        public TimeSpan EndTime
        {
            get
            {
                if (string.IsNullOrEmpty(this.endTime)) return this._timeSpan;
                if (this._endTime == this._timeSpan) this._endTime = TimeSpan.Parse(this.endTime);
                return this._endTime;
            }
        }
        public DateTime StartDateTime
        {
            get
            {
                if (string.IsNullOrEmpty(this.startDateTime)) return this._dateTime;
                // DateTime.Parse follows the current culture's formats, so the stored strings must
                // use a form that culture accepts.
                if (this._startDateTime == this._dateTime) this._startDateTime = DateTime.Parse(this.startDateTime);
                return this._startDateTime;
            }
        }
        public DateTime EndDateTime
        {
            get
            {
                if (string.IsNullOrEmpty(this.endDateTime)) return this._dateTime;
                if (this._endDateTime == this._dateTime) this._endDateTime = DateTime.Parse(this.endDateTime);
                return this._endDateTime;
            }
        }
    }
    [Serializable]
    public class ProductJson : JALNEDOR.Json2.JsonBase
    {
        public ProductDto[] productList;
    }
}
