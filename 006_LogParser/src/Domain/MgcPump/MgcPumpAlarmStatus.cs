using LogParser.Interfaces;

namespace LogParser.Domain.MgcPump
{
    /// <summary>
    /// The alarm status for MGC Pump series records.
    /// </summary>
    public class MgcPumpAlarmStatus : AlarmStatusBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MgcPumpAlarmStatus"/> class.
        /// </summary>
        public MgcPumpAlarmStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MgcPumpAlarmStatus"/> class.
        /// </summary>
        /// <param name="code">The alarm status code.</param>
        public MgcPumpAlarmStatus(byte code)
            : base(code)
        {
        }

        /// <summary>
        /// Parses an alarm status byte.
        /// </summary>
        /// <param name="code">The alarm status code.</param>
        /// <returns>An alarm status object.</returns>
        public override IAlarmStatus Parse(byte code)
        {
            // Returns a new object, leaving this instance's code unchanged.
            return new MgcPumpAlarmStatus(code);
        }

        /// <summary>
        /// Gets or sets the alarm.
        /// This alarm status is stored as an integer, but when returning the alarm status
        /// we transform it to the enum UI value when used. We do the reverse when
        /// setting the alarm in the interface.
        /// </summary>
        public MgcPumpAlarmStatusEnum AlarmStatus
        {
            get
            {
                // The raw byte is cast directly, so an unlisted code yields an unnamed enum value.
                return (MgcPumpAlarmStatusEnum)this.AlarmStatusCode;
            }

            set
            {
                this.AlarmStatusCode = (byte)value;
            }
        }

        /// <summary>
        /// Returns whether or not the current object represents and alarm.
        /// </summary>
        /// <returns>True if the object is an alarm, false otherwise.</returns>
        public override bool IsAlarm()
        {
            // Only the listed non-alarm states return false. Every other code, unknown ones
            // included, counts as an alarm.
            switch (this.AlarmStatus)
            {
                case MgcPumpAlarmStatusEnum.NoAlarm:
                case MgcPumpAlarmStatusEnum.Spanning:
                case MgcPumpAlarmStatusEnum.Charging:
                case MgcPumpAlarmStatusEnum.WarmingUp:
                case MgcPumpAlarmStatusEnum.Testing:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            switch (this.AlarmStatus)
            {
                case MgcPumpAlarmStatusEnum.NoAlarm:
                    // NoAlarm, WarmingUp and any unknown code all show as empty text, so they
                    // cannot be told apart by display.
                    return string.Empty;
                case MgcPumpAlarmStatusEnum.Spanning:
                    return "Spanning";
                case MgcPumpAlarmStatusEnum.ErrorAlarm:
                    return "Error Alarm";
                case MgcPumpAlarmStatusEnum.ErrorAlarmAcknowledged:
                    return "Error Alarm Acknowledged";
                case MgcPumpAlarmStatusEnum.WarmingUp:
                    return string.Empty;
                case MgcPumpAlarmStatusEnum.LowBat:
                    return "Low Battery";
                case MgcPumpAlarmStatusEnum.Testing:
                    return "Testing";
                case MgcPumpAlarmStatusEnum.TwaAlarm:
                    return "TWA Alarm";
                case MgcPumpAlarmStatusEnum.StelAlarm:
                    return "STEL Alarm";
                case MgcPumpAlarmStatusEnum.LowAlarm:
                    return "LOW Alarm";
                case MgcPumpAlarmStatusEnum.LowAlarmAcknowledged:
                    return "LOW Alarm Acknowledged";
                case MgcPumpAlarmStatusEnum.HighAlarm:
                    return "HIGH Alarm";
                case MgcPumpAlarmStatusEnum.MultiAlarm:
                    return "MULTI Alarm";
                case MgcPumpAlarmStatusEnum.Charging:
                    return "Charging";
                default:
                    return string.Empty;
            }
        }
    }
}
