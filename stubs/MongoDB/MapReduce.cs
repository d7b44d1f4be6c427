// Stand-in for the MongoDB server's map/reduce (driven through the MongoDB C# driver 1.x, see
// Server.cs): runs the JavaScript map and reduce functions with the Jint interpreter.
using System.Collections.Generic;
using System.Linq;
using Jint;
using Jint.Native;
using Jint.Native.Object;
using Jint.Runtime.Interop;
using MongoDB.Bson;

namespace MongoDB.Driver
{
    internal static class JsMapReduce
    {
        /// <summary>
        /// Calls map with "this" bound to each document and emit(key, value) gathering the values
        /// by key, then reduce(key, values) for each key with more than one value, as the server
        /// does; gives {_id: key, value: value} ordered by _id.
        /// </summary>
        public static List<BsonDocument> Run(IEnumerable<BsonDocument> docs, string map, string reduce)
        {
            Engine engine = new Engine();
            List<BsonValue> keys = new List<BsonValue>();
            Dictionary<BsonValue, List<JsValue>> values = new Dictionary<BsonValue, List<JsValue>>();
            engine.SetValue("emit", new ClrFunctionInstance(engine, (self, args) =>
            {
                BsonValue key = ToBson(args.Length > 0 ? args[0] : JsValue.Undefined);
                List<JsValue> l;
                if (!values.TryGetValue(key, out l))
                {
                    values[key] = l = new List<JsValue>();
                    keys.Add(key);
                }
                l.Add(args.Length > 1 ? args[1] : JsValue.Undefined);
                return JsValue.Undefined;
            }));
            JsValue m = engine.Execute("var __map = (" + map + ");").GetValue("__map");
            JsValue r = engine.Execute("var __reduce = (" + reduce + ");").GetValue("__reduce");
            foreach (BsonDocument d in docs)
                m.Invoke(ToJs(engine, d), new JsValue[0]);
            List<BsonDocument> results = new List<BsonDocument>();
            foreach (BsonValue key in keys)
            {
                List<JsValue> l = values[key];
                JsValue v = l.Count == 1 ? l[0] : r.Invoke(JsValue.Undefined, new[] { ToJs(engine, key), Array(engine, l) });
                results.Add(new BsonDocument { { "_id", key }, { "value", ToBson(v) } });
            }
            return results.OrderBy(d => d["_id"], Comparer<BsonValue>.Create(BsonQuery.Compare)).ToList();
        }

        private static JsValue Array(Engine engine, IList<JsValue> items)
        {
            ObjectInstance a = engine.Array.Construct(new JsValue[0]);
            for (int i = 0; i < items.Count; i++)
                a.Put(i.ToString(), items[i], true);
            return a;
        }

        /// <summary>BSON as JavaScript: numbers, strings, booleans, dates, arrays, objects; an ObjectId as its string.</summary>
        private static JsValue ToJs(Engine engine, BsonValue v)
        {
            switch (v.BsonType)
            {
                case BsonType.Document:
                    ObjectInstance o = engine.Object.Construct(new JsValue[0]);
                    foreach (BsonElement e in v.AsBsonDocument)
                        o.Put(e.Name, ToJs(engine, e.Value), true);
                    return o;
                case BsonType.Array: return Array(engine, v.AsBsonArray.Select(x => ToJs(engine, x)).ToList());
                // Int64 and Decimal128 values become plain JavaScript numbers in this stub, so
                // large 64-bit integers can lose precision; the MongoDB server instead hands them
                // to map and reduce as NumberLong and NumberDecimal objects.
                case BsonType.Int32: case BsonType.Int64: case BsonType.Double: case BsonType.Decimal128: return new JsValue(v.ToDouble());
                case BsonType.Boolean: return new JsValue(v.AsBoolean);
                case BsonType.DateTime: return engine.Date.Construct((double)v.AsBsonDateTime.MillisecondsSinceEpoch);
                case BsonType.Null: return JsValue.Null;
                case BsonType.Undefined: return JsValue.Undefined;
                case BsonType.String: return new JsValue(v.AsString);
                // A regular expression, binary data or ObjectId reaches map and reduce here only
                // as its string text; the MongoDB server passes RegExp, BinData and ObjectId
                // objects.
                default: return new JsValue(v.ToString());
            }
        }

        /// <summary>JavaScript as BSON; every number is a double, as the server gives it.</summary>
        private static BsonValue ToBson(JsValue v)
        {
            if (v.IsNull() || v.IsUndefined()) return BsonNull.Value;
            if (v.IsNumber()) return new BsonDouble(v.AsNumber());
            if (v.IsBoolean()) return (BsonBoolean)v.AsBoolean();
            if (v.IsString()) return new BsonString(v.AsString());
            if (v.IsDate()) return new BsonDateTime((long)v.AsDate().PrimitiveValue);
            if (v.IsArray())
            {
                ObjectInstance a = v.AsObject();
                BsonArray r = new BsonArray();
                for (int i = 0; i < (int)a.Get("length").AsNumber(); i++)
                    r.Add(ToBson(a.Get(i.ToString())));
                return r;
            }
            if (v.IsObject() && !v.IsRegExp() && !(v.AsObject() is Jint.Native.Function.FunctionInstance))
            {
                BsonDocument d = new BsonDocument();
                foreach (KeyValuePair<string, Jint.Runtime.Descriptors.PropertyDescriptor> p in v.AsObject().GetOwnProperties().ToList())
                    if (p.Value.Enumerable == true)
                        d[p.Key] = ToBson(v.AsObject().Get(p.Key));
                return d;
            }
            return new BsonString(v.ToString());
        }
    }
}
