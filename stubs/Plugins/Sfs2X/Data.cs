// Stand-in for the SmartFoxServer 2X client API (Sfs2X): plain typed containers, not the real client.
using System.Collections.Generic;
using System.Linq;

namespace Sfs2X.Entities.Data
{
    public class SFSDataWrapper
    {
        public SFSDataWrapper(object data)
        {
            this.Data = data;
        }

        public object Data { get; private set; }
    }

    public interface ISFSObject
    {
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutBool(string key, bool val);
        void PutUtfString(string key, string val);
        string[] GetKeys();
        SFSDataWrapper GetData(string key);
    }

    public interface ISFSArray
    {
        int Size();
        object GetElementAt(int index);
    }

    public class SFSObject : ISFSObject
    {
        /// <summary>
        /// Values are kept raw rather than as typed wrappers. GetData therefore gives a wrapper
        /// holding only the value, without the SFS type id that the real SFSDataWrapper also
        /// carries.
        /// </summary>
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void PutInt(string key, int val) { this.Values[key] = val; }
        public void PutLong(string key, long val) { this.Values[key] = val; }
        public void PutFloat(string key, float val) { this.Values[key] = val; }
        public void PutDouble(string key, double val) { this.Values[key] = val; }
        public void PutBool(string key, bool val) { this.Values[key] = val; }
        public void PutUtfString(string key, string val) { this.Values[key] = val; }

        public string[] GetKeys()
        {
            return this.Values.Keys.ToArray();
        }

        public SFSDataWrapper GetData(string key)
        {
            object value;
            return this.Values.TryGetValue(key, out value) ? new SFSDataWrapper(value) : null;
        }
    }

    public class SFSArray : ISFSArray
    {
        internal readonly List<object> Values = new List<object>();

        public int Size()
        {
            return this.Values.Count;
        }

        public object GetElementAt(int index)
        {
            return this.Values[index];
        }
    }
}
