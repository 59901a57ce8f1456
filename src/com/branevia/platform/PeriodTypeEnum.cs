/*
 * Lists period lengths as byte codes; THIRTY_DAYS, at 5, comes after PERMANENT, at 4.
 */
namespace com.branevia.platform
{
    public enum PeriodTypeEnum : byte
    {
        NONE = 0x00,
        ONE_DAY = 0x01,
        THREE_DAYS = 0x02,
        SEVEN_DAYS = 0x03,
        PERMANENT = 0x04,
        THIRTY_DAYS = 0x05
    }
}
