// Stand-in for Photon PUN and its cloud server: ExitGames.Client.Photon.Hashtable, the key/value
// table PUN uses for room properties.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable()
        {
        }

        public Hashtable(int capacity) : base(capacity)
        {
        }

        // Unlike Dictionary, a missing key reads as null.
        public new object this[object key]
        {
            get
            {
                object value;
                if (key == null || !TryGetValue(key, out value))
                {
                    return null;
                }
                return value;
            }
            set
            {
                base[key] = value;
            }
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<object, object> entry in this)
            {
                parts.Add(entry.Key + "=" + entry.Value);
            }
            return "{" + string.Join(", ", parts) + "}";
        }
    }
}
