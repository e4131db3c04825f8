// Stand-in for MiniJSON (MiniJSON.Json): a small JSON reader/writer. Objects → Dictionary<string,object>, arrays → List<object>, integers → long, other numbers → double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	public static class Json
	{
		// Parses _json; returns null when it isn't valid JSON
		public static object Deserialize(string _json)
		{
			if (_json == null) return null;
			var p = new Parser { s = _json };
			try
			{
				var v = p.Value();
				p.Ws();
				return p.i == _json.Length ? v : null;
			}
			catch (Exception) { return null; }
		}

		public static string Serialize(object _obj)
		{
			var sb = new StringBuilder();
			Write(sb, _obj);
			return sb.ToString();
		}

		class Parser
		{
			public string s;
			public int i;

			public void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

			public object Value()
			{
				Ws();
				char c = s[i];
				switch (c)
				{
					case '{':
						var d = new Dictionary<string, object>();
						i++; Ws();
						if (s[i] == '}') { i++; return d; }
						while (true)
						{
							Ws();
							if (s[i] != '"') throw new FormatException();
							var k = Str();
							Ws();
							if (s[i++] != ':') throw new FormatException();
							d[k] = Value();
							Ws();
							c = s[i++];
							if (c == '}') return d;
							if (c != ',') throw new FormatException();
						}
					case '[':
						var l = new List<object>();
						i++; Ws();
						if (s[i] == ']') { i++; return l; }
						while (true)
						{
							l.Add(Value());
							Ws();
							c = s[i++];
							if (c == ']') return l;
							if (c != ',') throw new FormatException();
						}
					case '"': return Str();
				}
				if (Word("true")) return true;
				if (Word("false")) return false;
				if (Word("null")) return null;
				int st = i;
				while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
				var n = s.Substring(st, i - st);
				if (long.TryParse(n, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long lv)) return lv;
				return double.Parse(n, NumberStyles.Float, CultureInfo.InvariantCulture);
			}

			bool Word(string _w)
			{
				if (string.CompareOrdinal(s, i, _w, 0, _w.Length) != 0) return false;
				i += _w.Length;
				return true;
			}

			string Str()
			{
				var sb = new StringBuilder();
				i++;
				while (true)
				{
					char c = s[i++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					c = s[i++];
					switch (c)
					{
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
						default: sb.Append(c); break;
					}
				}
			}
		}

		static void Write(StringBuilder _sb, object _v)
		{
			switch (_v)
			{
				case null: _sb.Append("null"); break;
				case string str: Quote(_sb, str); break;
				case bool b: _sb.Append(b ? "true" : "false"); break;
				case char ch: Quote(_sb, ch.ToString()); break;
				case float f: _sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case double db: _sb.Append(db.ToString("R", CultureInfo.InvariantCulture)); break;
				case decimal dc: _sb.Append(dc.ToString(CultureInfo.InvariantCulture)); break;
				// An enum is written as its number in this stub, while MiniJSON has no enum case
				// and writes value.ToString(), which is the quoted member name.
				case Enum e: _sb.Append(Convert.ToInt64(e)); break;
				case IConvertible num when num is int || num is long || num is short || num is byte || num is sbyte || num is uint || num is ulong || num is ushort:
					_sb.Append(num.ToString(CultureInfo.InvariantCulture)); break;
				case IDictionary dict:
					_sb.Append('{');
					bool first = true;
					foreach (DictionaryEntry e in dict)
					{
						if (!first) _sb.Append(',');
						first = false;
						Quote(_sb, e.Key.ToString());
						_sb.Append(':');
						Write(_sb, e.Value);
					}
					_sb.Append('}');
					break;
				case IEnumerable list:
					_sb.Append('[');
					bool f1 = true;
					foreach (var o in list)
					{
						if (!f1) _sb.Append(',');
						f1 = false;
						Write(_sb, o);
					}
					_sb.Append(']');
					break;
				default: Quote(_sb, _v.ToString()); break;
			}
		}

		static void Quote(StringBuilder _sb, string _s)
		{
			_sb.Append('"');
			foreach (char c in _s)
			{
				switch (c)
				{
					case '"': _sb.Append("\\\""); break;
					case '\\': _sb.Append("\\\\"); break;
					case '\b': _sb.Append("\\b"); break;
					case '\f': _sb.Append("\\f"); break;
					case '\n': _sb.Append("\\n"); break;
					case '\r': _sb.Append("\\r"); break;
					case '\t': _sb.Append("\\t"); break;
					default:
						if (c < ' ') _sb.Append("\\u").Append(((int)c).ToString("x4"));
						else _sb.Append(c);
						break;
				}
			}
			_sb.Append('"');
		}
	}
}
