/*
 * Unity asset with info and name string arrays and a LineNum count.
 */
using UnityEngine;



	public class SpecialTxtData : ScriptableObject 
	{
		public string[] info;
		public string[] name;
		public int LineNum;
	}
