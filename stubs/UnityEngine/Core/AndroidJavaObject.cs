// Stand-in for Unity's AndroidJavaObject: records the Java calls and logs the activity it would start.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();

        internal readonly string m_ClassName;
        string m_Description;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Description = className + "(" + Describe(args) + ")";
            Record("new " + m_Description);
        }

        internal AndroidJavaObject(string className, bool quiet)
        {
            m_ClassName = className;
            m_Description = className;
        }

        static void Record(string call)
        {
            lock (Calls)
            {
                Calls.Add(call);
            }
        }

        static string Describe(object[] args)
        {
            return string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.m_Description : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Unlike Unity, nothing goes to Java: a string result is the call's own text, an
        /// AndroidJavaObject result is this object for set/add/put methods or a new untracked one
        /// otherwise, and every other type comes back as its default.
        /// </summary>
        static T Result<T>(string name, AndroidJavaObject self, bool builder)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)name;
            }
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
            {
                return (T)(object)(builder ? self : new AndroidJavaObject(name, true));
            }
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            Record(m_ClassName + "." + fieldName);
            return Result<T>(typeof(T) == typeof(string) ? m_ClassName + "." + fieldName : fieldName, this, false);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            string call = m_ClassName + "." + methodName + "(" + Describe(args) + ")";
            Record(call);
            return Result<T>(call, this, false);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            string call = methodName + "(" + Describe(args) + ")";
            Record(m_ClassName + "." + call);
            bool builder = methodName.StartsWith("set") || methodName.StartsWith("add") || methodName.StartsWith("put");
            if (builder)
            {
                m_Description += "." + call;
            }
            return Result<T>(m_Description + "." + call, this, builder);
        }

        /// <summary>
        /// Makes no Java call; besides being recorded, only startActivity is logged.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            string call = methodName + "(" + Describe(args) + ")";
            Record(m_ClassName + "." + call);
            if (methodName == "startActivity")
            {
                Debug.Log("Android: " + call);
            }
        }

        public override string ToString() => m_Description;
    }
}
