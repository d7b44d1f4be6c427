/*
 * Parses dotted IPv4 text into four integers and prints them back dotted.
 */
using System;

namespace minermoleGUIcs.Indexers
{
    /// <summary>
    /// A dotted IPv4 address, such as 192.168.0.1, kept as its four parts.
    /// </summary>
    class IP
    {
        private int[] _ip = new int[4];

        public IP(string ip)
        {
            string[] parts = ip.Trim().Split('.');
            // "10.0.0" gives three parts and throws.
            if (parts.Length != 4)
                throw new FormatException("Not an IP address: " + ip);
            for (int i = 0; i < 4; i++)
            {
                // A non-numeric part makes int.Parse throw; "256" parses but fails the range
                // check.
                _ip[i] = int.Parse(parts[i]);
                if (_ip[i] < 0 || _ip[i] > 255)
                    throw new FormatException("Not an IP address: " + ip);
            }
        }

        /// <summary>
        /// Unlike parsing, this keeps any four integers unchecked.
        /// </summary>
        public IP(int a, int b, int c, int d)
        {
            _ip[0] = a; _ip[1] = b; _ip[2] = c; _ip[3] = d;
        }

        /// <summary>
        /// i must be 0 to 3.
        /// </summary>
        public int GetIp(int i)
        {
            return _ip[i];
        }

        public override string ToString()
        {
            return _ip[0] + "." + _ip[1] + "." + _ip[2] + "." + _ip[3];
        }
    }
}
