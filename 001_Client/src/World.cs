	/// <summary>
	/// 游戏的全局数据及服务
	/// </summary>
	public static class World
	{
		/// <summary>
		/// These callbacks are supplied by the host and stay null until assigned. ReadTextFile
		/// returns null and Log returns quietly when ReadFile or WriteLog is unset. ReadConf
		/// supplies the asset that ConfigCsv.Save loads from.
		/// </summary>
		public static ReadConfigDelegate ReadConf { get; set; }
		public static LoadConfSpDelegate LoadConfSp{get; set;}
		public static LoadConfDelegate LoadConf { get; set; }
		public static ReadFileDelegate ReadFile { get; set; }
		
		public static WriteLogDelegate WriteLog { get; set; }//写日志
		public static AppErrorThrow AppError { get; set; }//程序出错时
		
		
		
		public static GetCommmonValueDelegate GetCommmonValue {get; set;}
		
		public delegate SOBase ReadConfigDelegate(string confName);
		public delegate void LoadConfSpDelegate(string confName, ConfigCsv mCsvFile);
		public delegate string ReadFileDelegate(string path);
		public delegate void WriteLogDelegate(string text);
		public delegate void AppErrorThrow(string text);
		public delegate ConfigSerDataBase[] LoadConfDelegate(string confName);
		public delegate string GetCommmonValueDelegate(string key);
		
		#region Logic
		// 为了加载快
		public static bool LogicConfLoad = true;
		#endregion
		
		#region base equivalent string
		/// <summary>
		/// Match Type.Name for bool, int and float.
		/// </summary>
		public const string BooleanSTR = "Boolean";
		public const string Int32STR = "Int32";
		public const string SingleSTR = "Single";
		#endregion
		
		//是否无敌
		public static bool IsNoDamage = false;
		
		public static bool IsGuide = false;
		
		public static bool IsNoCD = false;
		
		//是否打开who yourdady
		public static bool OpenWhosyourdady = false;
		
		
		public static string ReadTextFile(string path)
		{
			if (ReadFile == null)
				return null;
			
			return ReadFile(path);
		}
		
		public static string FileBuf2Text(byte[] buf)
		{
			// 255,254 is the UTF-16 little-endian BOM and 239,187,191 the UTF-8 BOM, and both are
			// skipped. Other buffers, shorter ones too, are read as UTF-8.
			if ((buf.Length >= 2 && buf[0] == 255 && buf[1] == 254)) 
			{
	            return System.Text.Encoding.Unicode.GetString(buf, 2, buf.Length - 2);
	        } 
	        else if ((buf.Length >= 3 && buf[0] == 239 && buf[1] == 187 && buf[2] == 191)) 
	        {
	            return System.Text.Encoding.UTF8.GetString(buf, 3, buf.Length - 3);
	        } 
	        else 
	        {
	            return System.Text.Encoding.UTF8.GetString(buf);
			}
		}
		
		/// <summary>
		/// Separator that ConfigCsv.CRow uses to split ARRAY cells, e.g. "a;b" into a and b.
		/// </summary>
		public static char[] SplitFix = new char[]{';'};
		
		
		/// <summary>
		/// 输出log到文件，ui等
		/// </summary>
		public static void Log(string msg, params object[] args)
		{			
			if (WriteLog == null)
				return;
			
			// String formatting runs only when arguments are passed, so a message with literal
			// braces and no arguments is logged as is.
			if (args.Length > 0)
				msg = string.Format(msg, args);
			
			WriteLog(msg);
		}
	}
