/*
 * Config row holding two id code strings and an integer money amount.
 */
using System;

public class ConfigKorGoogle : ConfigBase
{
   public String Idcode;
   public String IdServercode;
   public int Money;
}
