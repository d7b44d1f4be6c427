/*
 * Holds one named, typed and described entry with an optional value of any type. The
 * three-argument constructor leaves the value null and the four-argument one sets it; every field
 * can still be changed later through its property.
 */
using System;

namespace minermoleGUIcs.Data
{
    public class Key
    {
        private string _name;
        private KeyType _type;
        private string _desc;
        private object _value;
        
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public KeyType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string Description
        {
            get
            {
                return _desc;
            }
            set
            {
                _desc = value;
            }
        }

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Use this overload for an entry whose value is filled in later; Value stays null until it
        /// is assigned.
        /// </summary>
        public Key(KeyType type, String name, String desc)
        {
            _type = type;
            _name = name;
            _desc = desc;
            _value = null;
        }

        public Key(KeyType type, String name, String desc, object val)
        {
            _type = type;
            _name = name;
            _desc = desc;
            _value = val;
        }

        /// <summary>
        /// Joins type, name and description with ", ". The value is not included, so two keys that
        /// differ only in value print the same.
        /// </summary>
        public override string ToString()
        {
            return _type+", "+_name+", "+_desc;
        }
    }
}
