/*
 * Calibration outcome codes 0–3, adding NoStatus and NotCalibrated to pass/fail.
 */
namespace LogParser.Domain
{
    public enum CalibrationPassFail
    {
        Pass = 0,
        Fail = 1,
        NoStatus = 2,
        NotCalibrated = 3
    }
}
