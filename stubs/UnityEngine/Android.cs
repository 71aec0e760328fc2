// Stand-in for the Unity engine: AndroidJavaClass and AndroidJavaObject. There is no Java side here:
// each call logs one line and returns the answer of Handler, where the platform stand-in plugs in
// (no answer: the type's default, or a stand-in object where a Java object is asked for).
using System;

namespace UnityEngine {
	public class AndroidJavaObject {
		// (class name, method or field name, arguments) -> result; null gives the default.
		public static Func<string, string, object[], object> Handler;

		readonly string className;

		public AndroidJavaObject(string className) {
			this.className = className;
			Debug.Log("AndroidJavaObject new " + className);
		}

		static T Answer<T>(string cls, string member, object[] args) {
			Debug.Log("AndroidJava " + cls + "." + member + "(" + string.Join(", ", args) + ")");
			object r = Handler == null ? null : Handler(cls, member, args);
			if (r == null && typeof(T) == typeof(AndroidJavaObject))
				r = new AndroidJavaObject(cls + "." + member);
			return r is T t ? t : default(T);
		}

		public void Call(string methodName, params object[] args) { Answer<object>(className, methodName, args); }

		public T GetStatic<T>(string fieldName) { return Answer<T>(className, fieldName, new object[0]); }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {}
	}
}
