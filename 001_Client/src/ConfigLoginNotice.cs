/*
 * Login notice row: type, title, content, event string, time and version.
 */
using System;

public class ConfigLoginNotice : ConfigBase
{
    public Int32 type;
    public String title;
    public String content;
    public String event_str;
    public Int32 time;
    public Int32 version;
}
