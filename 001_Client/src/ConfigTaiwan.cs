/*
 * Config row holding a single id code string.
 */
using System;

public class ConfigTaiwan : ConfigBase
{
   public String Idcode;
}
