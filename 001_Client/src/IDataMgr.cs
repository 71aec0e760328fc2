/*
 * Base for named data tables kept in one static registry. Constructing with a name registers the
 * instance and replaces any earlier one with that name. It can also load the table at once from
 * config/<name>.<suffix> through World.ReadTextFile. The static helpers then reload, replace or
 * save a table by name.
 */
using System.Collections;
using System.Collections.Generic;



	public abstract class IDataMgr : IEnumerable
	{
		private static Dictionary<string,IDataMgr> msAll = new Dictionary<string,IDataMgr>();
		
		private string mName;
		
		public static bool reLoad = false; 
		
		protected IDataMgr(string name,bool load)
		{
			mName = name;
			if (name != null)
			{
				msAll[name] = this;
			}
			
			if (load)
			{
				LoadFile();
			}
		}
		
		public bool LoadFile()
		{
			string text = World.ReadTextFile(FilePath);			
			return Load(text);
		}
		
		public static bool RestoreAll()
		{
			foreach(var it in msAll.Values)
			{
				// 载入成功则继续
				if (!it.LoadFile()) return false;
			}
			return true;
		}
		
		public static bool SetData(string name,string text)
		{
			// An unregistered name throws KeyNotFoundException, and reLoad is set even when Load
			// returns false.
			var r = msAll[name].Load(text);
			reLoad = true;
			return r;
		}
		
		public static string GetData(string name)
		{
			return msAll[name].Save();
		}
		
		public static IDataMgr GetMgr(string name)
		{
			return msAll[name];
		}
		
		public IEnumerator GetEnumerator()
		{
			return Enumerator;
		}
		
		public abstract bool Load(string text);
		
		public abstract string Save();
		
		#region MemberAccess
		
		public string Name
		{
			get
			{
				return mName;
			}
		}
		
		public string FilePath
		{
			get
			{
				return string.Format("config/{0}.{1}", Name,Suffix);
			}
		}
		
		public abstract string Suffix
		{
			get;
		}
		
		protected abstract IEnumerator Enumerator
		{
			get;
		}
		
		#endregion
	}
