// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity 4.x API): the bridge
// to the Android device. There is no device here: each call is logged and gives default(T); a static
// field asked for as a Java object (the current activity) is a stand-in object of that name.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log("AndroidJavaObject: new " + className + Args(args));
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject: " + className + "." + methodName + Args(args));
			return default(ReturnType);
		}

		public void Dispose() { }

		protected static string Args(object[] args)
		{
			return "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass: " + className + "." + methodName + Args(args));
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass: " + className + "." + methodName + Args(args));
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Debug.Log("AndroidJavaClass: " + className + "." + fieldName);
			if (typeof(FieldType) == typeof(AndroidJavaObject)) return (FieldType)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(FieldType);
		}
	}
}
