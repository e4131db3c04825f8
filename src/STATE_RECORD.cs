/// <summary>
/// Recording states numbered 1 to 3; the @ is a verbatim prefix, so the third member is named
/// record.
/// </summary>
public enum STATE_RECORD
{
    stop = 1,
    pause,
    @record,
}
