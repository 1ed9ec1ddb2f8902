namespace CommerceServerContrib.CrossTier.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    using CommerceServerContrib.CrossTier.Diagnostics;

    /// <summary> An error raised for a Commerce channel, with the event id to log it under. </summary>
    [Serializable]
    public class CommerceLiveBaseException : Exception
    {
        public CommerceLiveBaseException()
        {
        }

        public CommerceLiveBaseException(string message)
            : base(message)
        {
        }

        public CommerceLiveBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public CommerceLiveBaseException(string channel, string message)
            : base(message)
        {
            Channel = channel;
        }

        protected CommerceLiveBaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Channel = info.GetString("Channel");
            EventId = info.GetInt32("EventId");
        }

        /// <summary> The Commerce channel the error happened for. </summary>
        public string Channel { get; set; }

        /// <summary> The event id to log the error under; Undefined lets the log choose. </summary>
        public int EventId { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Channel", Channel);
            info.AddValue("EventId", EventId);
        }
    }
}
