namespace LogParser.Domain.Mgc
{
    using global::LogParser.Interfaces;

    /// <summary>
    ///     Container for <see cref="MgcAlarmStatusCode" /> and the <see cref="AlarmStatusBase.AlarmStatusCode" /> value.
    /// </summary>
    public class MgcAlarmStatus : AlarmStatusBase
    {
        /// <summary>
        ///     Constructs an instance of the <see cref="MgcAlarmStatus" /> class.
        /// </summary>
        /// <param name="code">The alarm code value.</param>
        public MgcAlarmStatus(byte code)
            : base(code)
        {
        }

        /// <summary>
        ///     Constructs an instance of the <see cref="MgcAlarmStatus" /> class.
        /// </summary>
        public MgcAlarmStatus()
        {
        }

        /// <summary>
        ///     Parses out the alarm value of the log file.
        /// </summary>
        /// <param name="code">The alarm code.</param>
        /// <returns>The <see cref="IAlarmStatus" />.</returns>
        public override IAlarmStatus Parse(byte code)
        {
            return new MgcAlarmStatus(code);
        }

        /// <summary>
        ///     Gets or sets the alarm status.
        /// </summary>
        /// <value>
        ///     The alarm status.
        /// </value>
        public MgcAlarmStatusEnum AlarmStatus
        {
            get
            {
                // The stored byte is cast straight to the enum; values that are not defined fall
                // to the default case in ToString and give an empty string.
                return (MgcAlarmStatusEnum)this.AlarmStatusCode;
            }

            set
            {
                this.AlarmStatusCode = (byte)value;
            }
        }

        /// <summary>
        ///     Identifies if the current state is what we'd consider to be an alarm.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if we are in an alarm status; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsAlarm()
        {
            MgcAlarmStatusEnum statusEnum = this.AlarmStatus;
            // Spanning, charging and warm-up are states the device reports, not alarms; every
            // other value, including undefined ones, counts as an alarm.
            return statusEnum != MgcAlarmStatusEnum.NoAlarm && statusEnum != MgcAlarmStatusEnum.Spanning &&
                   statusEnum != MgcAlarmStatusEnum.Charging && statusEnum != MgcAlarmStatusEnum.WarmingUp;
        }

        public override string ToString()
        {
            switch (this.AlarmStatus)
            {
                case MgcAlarmStatusEnum.NoAlarm:
                    return string.Empty;
                case MgcAlarmStatusEnum.Spanning:
                    return "Spanning";
                case MgcAlarmStatusEnum.ErrorAlarm:
                    return "Error Alarm";
                case MgcAlarmStatusEnum.ErrorAlarmAcknowledged:
                    return "Error Alarm Acknowledged";
                case MgcAlarmStatusEnum.WarmingUp:
                    // Warm-up is shown as an empty string, like NoAlarm, even though it is a
                    // distinct state.
                    return string.Empty;
                case MgcAlarmStatusEnum.LowBat:
                    return "Low Battery";
                case MgcAlarmStatusEnum.TwaAlarm:
                    return "TWA Alarm";
                case MgcAlarmStatusEnum.StelAlarm:
                    return "STEL Alarm";
                case MgcAlarmStatusEnum.LowAlarm:
                    return "LOW Alarm";
                case MgcAlarmStatusEnum.LowAlarmAcknowledged:
                    return "LOW Alarm Acknowledged";
                case MgcAlarmStatusEnum.HighAlarm:
                    return "HIGH Alarm";
                case MgcAlarmStatusEnum.MultiAlarm:
                    return "MULTI Alarm";
                case MgcAlarmStatusEnum.Charging:
                    return "Charging";
                default:
                    return string.Empty;
            }
        }
    }
}
