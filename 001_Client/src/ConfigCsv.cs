/*
 * Table of tab-separated rows, registered with IDataMgr under a name with file suffix csv. Load
 * takes the first row as column titles, maps each non-empty title to its column, and stores every
 * later row as a string-only CRow. CRow also supports typed rows built with int, bool and float
 * arrays; these pick values using the table's FieldType codes from ConfigDataType. Save writes the
 * titles and rows back in the same format and quotes fields that contain separators.
 */
using System;
using System.Collections;
using System.Collections.Generic;



	public class ConfigCsv : IDataMgr, IEnumerable<ConfigCsv.CRow>
	{
		public class CRow : IEnumerable
		{
			private string[] mRowData;
			private int[] mlineInt;
			private bool[] mlineBool;
			private float[] mlineFloat;
			
			private bool isLoadFromFile;
			private ConfigCsv mCsvFile;
			
			public CRow(ConfigCsv csvFile,string[] row,int[] lineInt,bool[] lineBool,float[] lineFloat)
			{
				mCsvFile = csvFile;
				mRowData = row;
				mlineInt = lineInt;
				mlineBool = lineBool;
				mlineFloat = lineFloat;
				
				// A null int array marks a row loaded from text, and every cell of such a row is
				// returned as its raw string.
				isLoadFromFile = lineInt == null;
			}
			
			IEnumerator IEnumerable.GetEnumerator()
			{
				return mRowData.GetEnumerator();
			}
			
			public object this[int index]
			{
				get
				{
					if(isLoadFromFile)
					{
						return mRowData[index];
					}
					
					// Typed rows choose the array by column type. ENUM and ENUMString read the int
					// array, and ARRAY splits the string on World.SplitFix, e.g. "1;2;;3" gives
					// three entries; other types fall back to the string.
					int type = mCsvFile.GetDataType(index);
					if (type == ConfigDataType.INT || type == ConfigDataType.ENUM)
					{
						return mlineInt[index];
					} else if (type == ConfigDataType.STRING) {
						return mRowData[index];
					} else if (type == ConfigDataType.BOOL) {
						return mlineBool[index];
					} else if (type == ConfigDataType.FLOAT) {
						return mlineFloat[index];
					} else if(type == ConfigDataType.ENUMString) {
						return mlineInt[index];
					} else if(type == ConfigDataType.ARRAY)
					{
						string str = mRowData[index];
						return (string.IsNullOrEmpty(str)) ? new string[]{} : str.Split(World.SplitFix, StringSplitOptions.RemoveEmptyEntries);
					}
					
					return mRowData[index];
				}set
				{
					// Typed rows also store a string here, and their INT, BOOL and FLOAT columns the
					// value itself. The value must not be null, or ToString throws.
					mRowData[index] = value.ToString();
					if (!isLoadFromFile)
					{
						int type = mCsvFile.GetDataType(index);
						if (type == ConfigDataType.INT || type == ConfigDataType.ENUM)
							mlineInt[index] = Convert.ToInt32(value);
						else if (type == ConfigDataType.BOOL)
							mlineBool[index] = Convert.ToBoolean(value);
						else if (type == ConfigDataType.FLOAT)
							mlineFloat[index] = Convert.ToSingle(value);
					}
				}
			}
			
			public object this[string key]
			{
				get
				{
					// Unknown titles read as null, and writes to them are ignored.
					int index = mCsvFile.IndexOf(key);
					if (index < 0)
					{
						return null;
					}
					else
					{
						return this[index];
					}
				}set{
					int index = mCsvFile.IndexOf(key);
					if (index >= 0)
					{
						this[index] = value;
					}
				}
			}
			
			public int IndexOf(string key)
			{
				return mCsvFile.IndexOf(key);
			}
			
			public int GetDataType(int field)
			{
				return mCsvFile.GetDataType(field);
			}
			
			public int Int(string key)
			{
				if(isLoadFromFile)
				{
					// Text rows are parsed on every call, so an unknown key or a non-numeric cell
					// throws.
					return int.Parse((string)this[key]);
				}
				else
				{
					return (int)this[key];
				}
			}
			
			public int Int(int index)
			{
				if(isLoadFromFile)
				{
					return int.Parse((string)this[index]);
				}
				else
				{
					return (int)this[index];
				}
			}
			
			public string Str(string key)
			{
				return (string)this[key];
			}
			
			public int Length
			{
				get{return mRowData.Length;}
			}
			
			public bool IsLoadFromFile
			{
				get {return isLoadFromFile;}
			}
		} 
		
		private string[] mTitleArray;
		private Dictionary<string,int> mTitleDic = new Dictionary<string,int>();
		private List<CRow> mAllData;
		
		//数据类型
		private int[] mFieldTypes;
		
		public ConfigCsv() : base(null,false) {}
		
		public ConfigCsv(string fileName,bool load) : base(fileName,load){}
		
		public override bool Load(string text)
		{
			CTextParser parser = new CTextParser(text);
			
			// ReadTabRows returns null for a malformed row, and here that throws before any data
			// is stored.
			mTitleArray = parser.ReadTabRows();
			SetTitleDic();
			
			mAllData = new List<CRow>();
			
			while(!parser.IsEnd)
			{
				string[] row = parser.ReadTabRows();
				if (row.Length <= 0) continue;
				
				mAllData.Add(new CRow(this,row,null,null,null));
			}
			
			return true;
		}
		
		public override string Save()
		{
			// A table that was never loaded is first loaded from the asset World.ReadConf returns
			// for its Name.
			if (mTitleArray == null)
			{
				SOBase config = World.ReadConf(Name);
				Load(config.text);
			}
			
			string text = string.Empty;
			
			text += string.Join("\t",mTitleArray) + "\r\n";
			
			foreach(var row in this)
			{
				List<string> records = new List<string>();
				foreach(string item in row)
				{
					string record = item;
					
					// Cells free of quote, comma, tab, space, CR and LF are written bare; others
					// are quoted with inner quotes doubled, e.g. a"b becomes "a""b".
					if (record == null || record.IndexOfAny("\",\t \r\n".ToCharArray()) < 0)
					{
						records.Add(item.ToString());
					}
					else
					{
						records.Add(String.Format("\"{0}\"", record.Replace("\"", "\"\"")));
					}
				}
				
				text += string.Join("\t",records.ToArray()) + "\r\n";
			}
			
			return text;
		}
		
		public int IndexOf(string key)
		{
			int index;
			if (mTitleDic.TryGetValue(key,out index))
			{
				return index;
			}
			
			return -1;
		}
		
		private void SetTitleDic()
		{
			for (int i = 0; i < mTitleArray.Length; i++)
			{
				if (!string.IsNullOrEmpty(mTitleArray[i]))
				{
					mTitleDic[mTitleArray[i]] = i;
				}
			}
		}
		
		public CRow GetRow(string key)
		{
			// Linear search on each row's first cell as a string, returning the first match or
			// null.
			return mAllData.Find((CRow row) => { return row[0].ToString() == key; });
		}
		
		public int GetDataType(int field)
		{
			if (field >= 0 && field < mFieldTypes.Length)
			{
				return mFieldTypes[field];
			}
			return ConfigDataType.UNKNOWN;
		}
		
		#region MemberAccess
		
		public string[] Title
		{
			get{return mTitleArray;}
			// Setting titles also updates the title-to-column map.
			set{mTitleArray = value; SetTitleDic();}
		}
		public int[] FieldType
		{
			get{return mFieldTypes;}
			set{mFieldTypes = value;}
		}
		public  List<CRow> AllData
		{
			get {return mAllData;}
			set {mAllData = value;}
		}
		
		public CRow this[int rowIndex]
		{
			get
			{
				return mAllData[rowIndex];
			}
		}
		
		public CRow this[string key]
		{
			get
			{
				return GetRow(key);
			}
		}
		
		public override string Suffix
		{
			get { return "csv"; }
		}
		
		protected override IEnumerator Enumerator
		{
			get { return GetEnumerator(); }
		}
		
		/// <summary>
		/// Hides the base GetEnumerator to yield CRow; the base version reaches this same
		/// enumerator through Enumerator.
		/// </summary>
		public new IEnumerator<CRow> GetEnumerator()
		{
			return mAllData.GetEnumerator();
		}
		
		public int Length
		{
			get{return mAllData.Count;}
		}
		
		#endregion
	}
