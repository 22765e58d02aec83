/*
 * Abstract holder of a one-byte alarm code, where zero means no alarm and any other value is an
 * alarm. Subclasses supply Parse, which builds a status from a code, and their own text form.
 */
namespace LogParser.Interfaces
{
		public abstract class AlarmStatusBase : IAlarmStatus
		{
				public byte AlarmStatusCode { get; set; }

				protected AlarmStatusBase()
						: this(0)
				{
				}

				protected AlarmStatusBase(byte alarmStatusCode)
				{
						this.AlarmStatusCode = alarmStatusCode;
				}

				public virtual void SetStatus(byte code)
				{
						this.AlarmStatusCode = code;
				}

				public virtual bool IsAlarm()
				{
						return this.AlarmStatusCode != 0;
				}

				public abstract IAlarmStatus Parse(byte code);

				public abstract override string ToString();
		}
}
