/*
 * Preload resource row whose special field is decoded from a pipe-separated scene list into
 * SceneNames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class ConfigPreLoadRes:ConfigBase
{
        public String Path;
        public HashSet<string> SceneNames = new HashSet<string>();
        public bool Instantiate;
        public bool Visible;
        
        protected override void DecodeSpecialValue(FieldInfo fi, object value)
        {
            string str = value.ToString();
            // E.g. "A||B|A" yields A and B: empty pieces and repeats are skipped, and names are
            // added to any already in the set.
            string[] arr = str.Split(new char[] { '|' });
            for(int i = 0; i < arr.Length; i++)
            {
                if(string.IsNullOrEmpty(arr[i]))
                    continue;
                if (SceneNames.Contains(arr[i]))
                    continue;
                else
                {
                    SceneNames.Add(arr[i]);
                }
            }
        }
}
