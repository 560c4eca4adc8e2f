// Stand-in for Unity's Java bridge object: calls go to the stand-in of that Java object.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Invoke(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)GetStaticField(fieldName);
        }

        /// <summary>
        /// An unknown method throws InvalidOperationException in this stub, whereas Unity raises
        /// AndroidJavaException for a Java NoSuchMethodError.
        /// </summary>
        internal virtual object Invoke(string methodName, object[] args)
        {
            throw new InvalidOperationException(string.Format("java.lang.NoSuchMethodError: {0}.{1}", m_ClassName, methodName));
        }

        internal virtual object GetStaticField(string fieldName)
        {
            throw new InvalidOperationException(string.Format("java.lang.NoSuchFieldError: {0}.{1}", m_ClassName, fieldName));
        }
    }
}
