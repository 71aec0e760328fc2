	/// <summary>
	/// Plain holders that pair a key with one to three values.
	/// </summary>
	public class K_V<T1,T2>
	{
		public T1 Key;
		public T2 Para;
	}
	
	public class K_V<T1,T2,T3>
	{
		public T1 Key;
		public T2 Para1;
		public T3 Para2;
	}
	
	public class K_V<T1,T2,T3,T4>
	{
		public T1 Key;
		public T2 Para1;
		public T3 Para2;
        public T4 Para3;
	}
