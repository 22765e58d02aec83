using System;

namespace LogParser.Utilities
{
		/// <summary>
		/// Generic message argument for events PROGRESS_UPDATE, PROGRESS_COMPLETE, etc.
		/// </summary>
		/// <typeparam name="T">The type of the payload to pass.</typeparam>
		public class EventArgs<T> : EventArgs
		{
				public EventArgs(T payload)
				{
						this.Payload = payload;
				}

				/// <summary>
				/// The payload is fixed at construction and cannot be replaced by handlers.
				/// </summary>
				public T Payload { get; private set; }
		}
}
