/*
 * Holds either a case-insensitive name-to-object map or one wrapped value, depending on which
 * constructor runs. The one-argument form sets HasValue and leaves the map null. The indexer then
 * reads null and ignores writes.
 */
using System;
using System.Collections.Generic;
using EVVONEX.Protocol;

namespace EVVONEX.Protocol.Client
{
    public class ActionParam
    {
        private Dictionary<string, object> _param = null;
        private object _value;

        public ActionParam()
        {
            // "RoomId" and "roomid" reach the same entry.
            _param = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
        }

        public ActionParam(object value)
        {
            _value = value;
            HasValue = true;
        }

        private bool _HasValue;

        public bool HasValue
        {
            get { return _HasValue; }
            private set { _HasValue = value; }
        }

        public T Get<T>(string name)
        {
            // A missing name yields null. This casts to null for a class type but throws when T is
            // a value type such as int.
            return (T)this[name];
        }
        
        public object this[string name]
        {
            get
            {
                return _param == null ? null : (_param.ContainsKey(name) ? _param[name] : null);
            }
            set
            {
                if (_param != null)
                {
                    _param[name] = value;
                }
            }
        }

        public void SetValue<T>(T value)
            where T : new()
        {
            this._value = value;
        }

        public T GetValue<T>()
            where T : new()
        {
            // Throws InvalidCastException when the stored value is of another type.
            return (T)this._value;
        }
    }
}
