using System;

/// <summary>
/// Time helpers.
/// </summary>
public static class TimeUtil
{
    /// <summary>
    /// A server time in Unix seconds as local time.
    /// </summary>
    public static DateTime ConvertIntDateTime(int seconds)
    {
        return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
    }

    /// <summary>
    /// A local time as Unix seconds, the server's form.
    /// </summary>
    public static int ConvertDateTimeInt(DateTime time)
    {
        return (int)new DateTimeOffset(time).ToUnixTimeSeconds();
    }
}
