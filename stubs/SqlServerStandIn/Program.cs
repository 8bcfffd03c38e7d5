// Stand-in for Microsoft SQL Server, for the ERP's login form (009_StandardERP, loginfm.cs) and for the data
// framework's SQL Server connections (C1.Data's fill and update writers, the schema importer that the designers
// read a catalog with), which reach it through Mono's System.Data.SqlClient (the managed TDS client). It speaks the
// part of TDS 7.4 that client uses: PRELOGIN (answered "encryption not supported"), LOGIN7, SQL batches, RPC
// requests (sp_executesql, and sp_prepexec / sp_execute for a prepared command: the values are bound as SQLite
// parameters), transaction requests (begin, commit, rollback), ATTENTION and the reset-connection flag that
// connection pooling sets. Every statement is run by SQLite, one database file per catalog. The only rewrite is
// isnull( -> ifnull(, which SQLite cannot read; SQLite already takes [bracket] names and case-insensitive table
// names. An empty list "in ()", which SQLite would take, is refused as SQL Server does. User name and password
// are not checked: every login is the owner, dbo.
// What the schema importer asks of SQL Server is answered from SQLite's own catalog: USER_NAME() (dbo), the
// INFORMATION_SCHEMA views TABLES, TABLE_CONSTRAINTS, KEY_COLUMN_USAGE and REFERENTIAL_CONSTRAINTS, and SET FMTONLY
// ON (a SchemaOnly reader: the columns with the types of their declarations, nullability, and identity for an
// AUTOINCREMENT column, and no rows), and the system tables of its "tables accessed by user" read, which finding a
// bound table's fields takes (sysusers, sysmembers, sysobjects, syscolumns, sysindexes, sysindexkeys: dbo owns
// everything). SCOPE_IDENTITY() is SQLite's last_insert_rowid(). Not answered: sysprotects and sysreferences (read
// only for another owner's tables, and for relations in that read) and stored procedures.
//
// Usage: SqlServerStandIn <port> <folder> [--seed <dir>] [--log <file>]
//   Listens on 127.0.0.1:<port> only (0 picks a free port) and prints "listening 127.0.0.1:<port>" when ready.
//   Catalog X lives in <folder>/X.db (names taken case-insensitively, the file in upper case). When that file
//   does not exist yet and <dir>/X.sql does, a new file is made and the script run on it. A login to any other
//   missing catalog fails like SQL Server's (errors 4060 and 18456); "master" (the catalog of a login that
//   names none) is made empty.
//   --log appends every batch and RPC statement received, as one line "<CATALOG><tab><sql>".

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
	static class Program
	{
		internal static string Folder, SeedDir, LogFile;
		internal static readonly object FileLock = new object();

		static int Main(string[] args)
		{
			if (args.Length < 2 || args.Length % 2 != 0)
			{
				Console.Error.WriteLine("usage: SqlServerStandIn <port> <folder> [--seed <dir>] [--log <file>]");
				return 2;
			}
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);    // the code page of VARCHAR values, 1252
			Folder = Path.GetFullPath(args[1]);
			Directory.CreateDirectory(Folder);
			for (int i = 2; i < args.Length; i += 2)
			{
				if (args[i] == "--seed")
					SeedDir = Path.GetFullPath(args[i + 1]);
				else if (args[i] == "--log")
					LogFile = Path.GetFullPath(args[i + 1]);
				else
				{
					Console.Error.WriteLine("unknown option " + args[i]);
					return 2;
				}
			}

			var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0], CultureInfo.InvariantCulture));
			listener.Start();
			Console.WriteLine("listening 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			Console.Out.Flush();
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
			}
		}
	}

	// One client connection: reads TDS messages, answers them, keeps the SQLite connection of its catalog.
	class Session
	{
		const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Transaction = 0x0E, Attention = 0x06, Reply = 0x04;
		const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
		// SQL_Latin1_General_CP1_CI_AS, sent for the connection and for every NVARCHAR column
		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		readonly TcpClient client;
		readonly NetworkStream net;
		readonly List<string> prepared = new List<string>();    // the statements of sp_prepexec, by handle - 1
		int packetSize = 4096;
		string catalog;
		SqliteConnection db;

		public Session(TcpClient client)
		{
			this.client = client;
			net = client.GetStream();
		}

		public void Run()
		{
			try
			{
				byte type, status;
				byte[] msg;
				while ((msg = ReadMessage(out type, out status)) != null)
				{
					if ((status & 0x02) != 0)
						continue;    // the client dropped this message part-way ("ignore" bit)
					if (type == PreLogin)
						Send(PreLoginAnswer());
					else if (type == Login7)
					{
						if (!Login(msg))
							break;
					}
					else if (type == SqlBatch || type == Rpc)
					{
						// Pooling reuses a connection with a reset flag (0x08, or 0x10 keeping the transaction). A batch
						// can change no session state here (no USE; SET FMTONLY lasts one batch), so the reset only needs
						// its acknowledgement.
						byte[] answer = type == SqlBatch ? Batch(msg) : Call(msg);
						if ((status & 0x18) != 0)
							answer = Concat(Tokens(w => Token(w, 0xE3, b => { b.Write((byte)18); b.Write((byte)0); b.Write((byte)0); })), answer);
						Send(answer);
					}
					else if (type == Transaction)
						Send(Transact(msg));
					else if (type == Attention)
						Send(Tokens(w => Done(w, DoneAttn, 0, 0)));
					else
						Send(Tokens(w => { Error(w, 50000, 16, "The stand-in does not take TDS message type " + type + "."); Done(w, DoneError, 0, 0); }));
				}
			}
			catch (IOException) { }
			catch (SocketException) { }
			catch (Exception e)
			{
				Console.Error.WriteLine("session ended: " + e);
			}
			finally
			{
				if (db != null)
					db.Dispose();
				client.Close();
			}
		}

		#region Messages

		bool Login(byte[] m)
		{
			int size = BitConverter.ToInt32(m, 8);
			if (size >= 512 && size <= 32767)
				packetSize = size;
			// offset/length pairs of the variable part: 68 = database (the catalog); SqlClient sends it trimmed,
			// so "initial catalog= STANDARDERPCM" arrives as "STANDARDERPCM" (trimmed here as well)
			string name = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), 2 * BitConverter.ToUInt16(m, 70)).Trim();
			string user = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 40), 2 * BitConverter.ToUInt16(m, 42));
			if (name.Length == 0)
				name = "master";
			if (!Use(name))
			{
				Send(Tokens(w =>
				{
					Error(w, 4060, 11, "Cannot open database \"" + name + "\" requested by the login. The login failed.");
					Error(w, 18456, 14, "Login failed for user '" + user + "'.");
					Done(w, DoneError, 0, 0);
				}));
				return false;
			}
			Send(Tokens(w =>
			{
				EnvChange(w, 1, name, "master");
				Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); });
				EnvChange(w, 4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
				Token(w, 0xAD, b =>
				{
					b.Write((byte)1);                                   // SQL interface
					b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });    // TDS 7.4
					BVarChar(b, "SqlServerStandIn");
					b.Write(new byte[] { 16, 0, 0x03, 0xE8 });         // server version 16.0.1000
				});
				Done(w, 0, 0, 0);
			}));
			return true;
		}

		byte[] Batch(byte[] m)
		{
			int headers = BitConverter.ToInt32(m, 0);    // ALL_HEADERS (transaction descriptor), skipped
			return Execute(Encoding.Unicode.GetString(m, headers, m.Length - headers), null);
		}

		// An RPC request: a parameterised statement as sp_executesql (the statement, the parameter definitions, the
		// values by name), or as sp_prepexec (a handle for the statement, then as sp_executesql) and sp_execute (the
		// handle and the values) for a prepared command. The values are bound as SQLite parameters.
		byte[] Call(byte[] m)
		{
			int pos = BitConverter.ToInt32(m, 0);        // ALL_HEADERS, skipped
			int proc = BitConverter.ToUInt16(m, pos);
			pos += 2;
			if (proc == 0xFFFF)
				proc = BitConverter.ToUInt16(m, pos);    // the procedure by its number
			else
				proc = -1;                               // (or by name, which no caller sends)
			pos += 4;                                    // the number, the option flags
			var values = new List<KeyValuePair<string, object>>();
			try
			{
				while (pos < m.Length)
				{
					string name = Encoding.Unicode.GetString(m, pos + 1, 2 * m[pos]);
					pos += 2 + 2 * m[pos];               // the name, the status flags
					values.Add(new KeyValuePair<string, object>(name, Value(m, ref pos)));
				}
			}
			catch (NotSupportedException e)
			{
				return Tokens(w => { Error(w, 50000, 16, e.Message); Done(w, DoneError, 0, 0); });
			}
			int first;
			string sql;
			byte[] handle = null;
			if (proc == 10)                              // sp_executesql @stmt, @params, values
			{
				sql = (string)values[0].Value;
				first = 2;
			}
			else if (proc == 13)                         // sp_prepexec @handle OUTPUT, @params, @stmt, values
			{
				prepared.Add(sql = (string)values[2].Value);
				int h = prepared.Count;
				handle = Tokens(b =>
				{
					b.Write((byte)0xAC);                 // RETURNVALUE, the handle
					b.Write((ushort)0);                  // ordinal
					BVarChar(b, values[0].Key);
					b.Write((byte)1);                    // an output parameter
					b.Write(0);                          // user type
					b.Write((ushort)1);                  // flags: nullable
					b.Write((byte)0x26); b.Write((byte)4); b.Write((byte)4); b.Write(h);    // INTN(4)
				});
				first = 3;
			}
			else if (proc == 12)                         // sp_execute @handle, values
			{
				sql = prepared[Convert.ToInt32(values[0].Value) - 1];
				first = 1;
			}
			else
				return Tokens(w => { Error(w, 2812, 16, "The stand-in does not take stored procedure " + proc + "."); Done(w, DoneError, 0, 0); });
			byte[] answer = Execute(sql, values.GetRange(first, values.Count - first));
			return handle == null ? answer : Concat(handle, answer);
		}

		// A transaction manager request (SqlClient's BeginTransaction, Commit, Rollback): the same in SQLite, answered
		// with the change of the transaction descriptor (8 bytes, new on begin, old on the end).
		byte[] Transact(byte[] m)
		{
			int request = BitConverter.ToUInt16(m, BitConverter.ToInt32(m, 0));
			string sql = request == 5 ? "BEGIN" : request == 7 ? "COMMIT" : request == 8 ? "ROLLBACK" : null;
			try
			{
				if (sql == null)
					throw new NotSupportedException("The stand-in does not take transaction request " + request + ".");
				using (SqliteCommand cmd = db.CreateCommand())
				{
					cmd.CommandText = sql;
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception e)
			{
				return Tokens(w => { Error(w, 3902, 16, e.Message); Done(w, DoneError, 0, 0); });
			}
			return Tokens(w =>
			{
				Token(w, 0xE3, b =>
				{
					b.Write((byte)(request == 5 ? 8 : request == 7 ? 9 : 10));
					b.Write((byte)(request == 5 ? 8 : 0));
					b.Write(new byte[request == 5 ? 8 : 0]);    // this session's one descriptor, 0
					b.Write((byte)(request == 5 ? 0 : 8));
					b.Write(new byte[request == 5 ? 0 : 8]);
				});
				Done(w, 0, 0, 0);
			});
		}

		// Reads one RPC parameter value (TYPE_INFO, then the value) of the types SqlClient sends.
		static object Value(byte[] m, ref int pos)
		{
			byte type = m[pos++];
			int length;
			switch (type)
			{
				case 0x26:    // INTN
				case 0x68:    // BITN
				case 0x6D:    // FLTN
				case 0x6F:    // DATETIMN
					length = m[pos + 1];
					pos += 2;
					if (length == 0)
						return DBNull.Value;
					pos += length;
					if (type == 0x68)
						return m[pos - 1] != 0;
					if (type == 0x6D)
						return length == 4 ? BitConverter.ToSingle(m, pos - 4) : BitConverter.ToDouble(m, pos - 8);
					if (type == 0x6F)    // DATETIME: days since 1900 and 300ths of a second
						return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, pos - 8)).AddTicks(BitConverter.ToUInt32(m, pos - 4) * 100000L / 3);
					return length == 1 ? m[pos - 1] : length == 2 ? BitConverter.ToInt16(m, pos - 2) : length == 4 ? BitConverter.ToInt32(m, pos - 4) : (object)BitConverter.ToInt64(m, pos - 8);
				case 0x6A:    // DECIMALN
				case 0x6C:    // NUMERICN: precision, scale, then the sign and the magnitude in 4 to 16 bytes
					byte scale = m[pos + 2];
					length = m[pos + 3];
					pos += 4;
					if (length == 0)
						return DBNull.Value;
					var bits = new int[4];
					Buffer.BlockCopy(m, pos + 1, bits, 0, Math.Min(length - 1, 12));
					pos += length;
					return new decimal(bits[0], bits[1], bits[2], m[pos - length] == 0, scale);
				case 0xE7:    // NVARCHAR
				case 0xEF:    // NCHAR
				case 0xA7:    // VARCHAR
				case 0xAF:    // CHAR
				case 0xA5:    // VARBINARY
				case 0xAD:    // BINARY
					bool max = BitConverter.ToUInt16(m, pos) == 0xFFFF;
					pos += type == 0xA5 || type == 0xAD ? 2 : 7;    // the maximum length (and the collation)
					byte[] bytes;
					if (!max)
					{
						length = BitConverter.ToUInt16(m, pos);
						pos += 2;
						if (length == 0xFFFF)
							return DBNull.Value;
						bytes = new byte[length];
						Buffer.BlockCopy(m, pos, bytes, 0, length);
						pos += length;
					}
					else
					{
						// (MAX) types come as PLP: the total length (all ones for NULL), then chunks up to an empty one
						if (BitConverter.ToUInt64(m, pos) == ulong.MaxValue)
						{
							pos += 8;
							return DBNull.Value;
						}
						var chunks = new MemoryStream();
						for (pos += 8; (length = BitConverter.ToInt32(m, pos)) != 0; pos += 4 + length)
							chunks.Write(m, pos + 4, length);
						pos += 4;
						bytes = chunks.ToArray();
					}
					return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes)
						: type == 0xA7 || type == 0xAF ? Encoding.GetEncoding(1252).GetString(bytes) : (object)bytes;
				default:
					throw new NotSupportedException("The stand-in does not take parameters of TDS type 0x" + type.ToString("X2", CultureInfo.InvariantCulture) + ".");
			}
		}

		// Runs a batch, or the statement of an RPC request with its values, and answers with its results.
		byte[] Execute(string sql, List<KeyValuePair<string, object>> values)
		{
			Log(sql);
			sql = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
			// SchemaOnly readers wrap their SELECT in SET FMTONLY ON ... OFF: only the columns' metadata is answered
			bool fmtOnly = Regex.IsMatch(sql, @"\bSET\s+FMTONLY\s+ON\b", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\bSET\s+FMTONLY\s+(ON|OFF)\s*;?", " ", RegexOptions.IgnoreCase);
			try
			{
				// SQLite reads an empty list "in ()" as false; SQL Server refuses it, and so does the stand-in
				if (Regex.IsMatch(sql, @"\bin\s*\(\s*\)", RegexOptions.IgnoreCase))
					throw new InvalidOperationException("Incorrect syntax near ')'.");
				if (Regex.IsMatch(sql, @"INFORMATION_SCHEMA|\bsys(users|members|objects|columns|indexes|indexkeys)\b", RegexOptions.IgnoreCase))
					InformationSchema();
				using (SqliteCommand cmd = db.CreateCommand())
				{
					cmd.CommandText = sql;
					if (values != null)
						foreach (KeyValuePair<string, object> v in values)
							cmd.Parameters.AddWithValue(v.Key, v.Value);
					using (SqliteDataReader r = cmd.ExecuteReader())
					{
						var ms = new MemoryStream();
						var w = new BinaryWriter(ms);
						long lastDone = -1;
						do
						{
							if (r.FieldCount > 0)
								lastDone = Result(w, r, fmtOnly);
						} while (r.NextResult());
						w.Flush();
						if (r.RecordsAffected >= 0)
							Done(w, DoneCount, 0, r.RecordsAffected);
						else if (lastDone >= 0)
							ms.GetBuffer()[lastDone + 1] &= unchecked((byte)~DoneMore);    // the last result ends the batch
						else
							Done(w, 0, 0, 0);
						return ms.ToArray();
					}
				}
			}
			catch (Exception e)
			{
				int number = e.Message.Contains("no such table") ? 208 : e.Message.Contains("no such column") ? 207
					: e.Message.Contains("syntax") ? 102 : 50000;
				return Tokens(w => { Error(w, number, 16, e.Message); Done(w, DoneError, 0, 0); });
			}
		}

		// Writes one result set (COLMETADATA, ROWs, DONE) and returns where its DONE token starts.
		// SQLite types each value rather than each column, so a column's TDS type follows its values:
		// i = int, l = bigint, f = float, s = nvarchar, b = varbinary (and h = smallint, by the declared type); all nullable,
		// so NULL reads back as DBNull.
		static long Result(BinaryWriter w, SqliteDataReader r, bool fmtOnly)
		{
			int n = r.FieldCount;
			var declared = new string[n];
			for (int c = 0; c < n; c++)
			{
				try { declared[c] = r.GetDataTypeName(c).ToUpperInvariant(); }
				catch (InvalidOperationException) { declared[c] = ""; }
			}
			// A column of a table is nullable unless NOT NULL, an identity when AUTOINCREMENT (SQLite's IDENTITY) and
			// else of unknown updatability (2, as SQL Server says outside browse mode); an expression is nullable and
			// read-only.
			var flags = new ushort[n];
			DataTable columns = r.GetSchemaTable();
			for (int c = 0; c < n; c++)
			{
				DataRow column = columns.Rows[c];
				bool identity = true.Equals(column["IsAutoIncrement"]);
				flags[c] = (ushort)(false.Equals(column["AllowDBNull"]) ? 0 : 0x01);
				if (identity)
					flags[c] |= 0x10;
				else if (!(column["BaseColumnName"] is DBNull))
					flags[c] |= 0x08;
			}
			var rows = new List<object[]>();
			while (!fmtOnly && r.Read())
			{
				var v = new object[n];
				r.GetValues(v);
				rows.Add(v);
			}

			var kinds = new char[n];
			var sizes = new int[n];
			for (int c = 0; c < n; c++)
			{
				char k = '\0';
				foreach (object[] row in rows)
				{
					object v = row[c];
					char vk = v is DBNull ? '\0' : v is long ? ((long)v == (int)(long)v ? 'i' : 'l') : v is double ? 'f' : v is byte[] ? 'b' : 's';
					if (vk == '\0' || vk == k)
						continue;
					else if (k == '\0')
						k = vk;
					else if ("ilf".IndexOf(k) >= 0 && "ilf".IndexOf(vk) >= 0)
						k = "ilf"[Math.Max("ilf".IndexOf(k), "ilf".IndexOf(vk))];
					else
						k = 's';
				}
				string d = declared[c];
				if (k == 'i' && d.Contains("BIGINT"))
					k = 'l';
				else if (k == '\0')
					k = d.Contains("INT") ? (d.Contains("BIGINT") ? 'l' : 'i')
						: d.Contains("REAL") || d.Contains("FLOA") || d.Contains("DOUB") || d.Contains("DEC") || d.Contains("NUM") ? 'f'
						: d.Contains("BINARY") || d == "IMAGE" ? 'b' : 's';    // ("BLOB" is also what a value-less expression gives)
				if (k == 'i' && d == "SMALLINT")
					k = 'h';
				kinds[c] = k;
				foreach (object[] row in rows)
					if (!(row[c] is DBNull))
						sizes[c] = Math.Max(sizes[c], k == 'b' ? ((byte[])row[c]).Length : k == 's' ? 2 * Text(row[c]).Length : 0);
					else
						flags[c] |= 0x01;    // (a NOT NULL column on the open side of an outer join)
			}

			Token(w, 0x81, n, b =>
			{
				for (int c = 0; c < n; c++)
				{
					b.Write(0);                  // user type
					b.Write(flags[c]);
					// a number column that is not nullable has the fixed-length type (INT2, INT4, INT8, FLT8: no length byte)
					switch ("hilf".IndexOf(kinds[c]) >= 0 && (flags[c] & 0x01) == 0 ? kinds[c] + "!" : kinds[c].ToString())
					{
						case "h": b.Write((byte)0x26); b.Write((byte)2); break;     // INTN(2)
						case "i": b.Write((byte)0x26); b.Write((byte)4); break;     // INTN(4)
						case "l": b.Write((byte)0x26); b.Write((byte)8); break;     // INTN(8)
						case "f": b.Write((byte)0x6D); b.Write((byte)8); break;     // FLTN(8)
						case "h!": b.Write((byte)0x34); break;
						case "i!": b.Write((byte)0x38); break;
						case "l!": b.Write((byte)0x7F); break;
						case "f!": b.Write((byte)0x3E); break;
						case "b": b.Write((byte)0xA5); b.Write((ushort)(sizes[c] <= 8000 ? 8000 : 0xFFFF)); break;
						default: b.Write((byte)0xE7); b.Write((ushort)(sizes[c] <= 8000 ? 8000 : 0xFFFF)); b.Write(Collation); break;
					}
					string name = r.GetName(c);
					BVarChar(b, name.Length > 128 ? name.Substring(0, 128) : name);
				}
			});
			foreach (object[] row in rows)
			{
				w.Write((byte)0xD1);
				for (int c = 0; c < n; c++)
				{
					object v = row[c];
					bool isNull = v is DBNull;
					if ((flags[c] & 0x01) != 0 && "hilf".IndexOf(kinds[c]) >= 0)
						w.Write((byte)(isNull ? 0 : kinds[c] == 'h' ? 2 : kinds[c] == 'i' ? 4 : 8));
					switch (kinds[c])
					{
						case 'h': if (!isNull) w.Write(Convert.ToInt16(v)); break;
						case 'i': if (!isNull) w.Write(Convert.ToInt32(v)); break;
						case 'l': if (!isNull) w.Write(Convert.ToInt64(v)); break;
						case 'f': if (!isNull) w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture)); break;
						default:
							byte[] bytes = isNull ? null : kinds[c] == 'b' ? (byte[])v : Encoding.Unicode.GetBytes(Text(v));
							if (sizes[c] <= 8000)
							{
								w.Write((ushort)(isNull ? 0xFFFF : bytes.Length));
								if (!isNull)
									w.Write(bytes);
							}
							else if (isNull)
								w.Write(ulong.MaxValue);
							else
							{
								// (MAX) types go as PLP: total length, one chunk (length, bytes), then an empty chunk
								w.Write((ulong)bytes.Length);
								if (bytes.Length > 0)
								{
									w.Write(bytes.Length);
									w.Write(bytes);
								}
								w.Write(0);
							}
							break;
					}
				}
			}
			w.Flush();
			long at = w.BaseStream.Position;
			Done(w, DoneMore | DoneCount, 0xC1, rows.Count);    // 0xC1 = SELECT
			return at;
		}

		static byte[] PreLoginAnswer()
		{
			// options (token, offset, length), 0xFF, then the data: VERSION, ENCRYPTION = 2 (not supported),
			// INSTOPT = 0 (the instance is fine), MARS = 0
			var a = new List<byte>();
			byte[][] data = { new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
			byte[] ids = { 0, 1, 2, 4 };
			int offset = 5 * ids.Length + 1;
			for (int i = 0; i < ids.Length; i++)
			{
				a.AddRange(new[] { ids[i], (byte)(offset >> 8), (byte)offset, (byte)0, (byte)data[i].Length });
				offset += data[i].Length;
			}
			a.Add(0xFF);
			foreach (byte[] d in data)
				a.AddRange(d);
			return a.ToArray();
		}

		#endregion

		#region Catalogs

		// Opens the catalog's SQLite file, making it from its seed script (or empty for master) the first time.
		bool Use(string name)
		{
			if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.StartsWith(".", StringComparison.Ordinal))
				return false;
			string file = Path.Combine(Program.Folder, name.ToUpperInvariant() + ".db");
			lock (Program.FileLock)
			{
				if (!File.Exists(file))
				{
					string seed = null;
					if (Program.SeedDir != null && Directory.Exists(Program.SeedDir))
						foreach (string f in Directory.GetFiles(Program.SeedDir, "*.sql"))
							if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
								seed = f;
					if (seed == null && !string.Equals(name, "master", StringComparison.OrdinalIgnoreCase))
						return false;
					// build under a temporary name, so a failed script leaves no half-made catalog
					string temp = file + ".new";
					File.Delete(temp);
					using (var c = new SqliteConnection("Data Source=" + temp + ";Pooling=False"))
					{
						c.Open();
						if (seed != null)
							using (SqliteCommand cmd = c.CreateCommand())
							{
								cmd.CommandText = File.ReadAllText(seed);
								cmd.ExecuteNonQuery();
							}
					}
					File.Move(temp, file);
				}
			}
			if (db != null)
				db.Dispose();
			db = new SqliteConnection("Data Source=" + file + ";Pooling=False");    // (a pooled handle would come back with INFORMATION_SCHEMA attached)
			db.Open();
			using (SqliteCommand cmd = db.CreateCommand())
			{
				cmd.CommandText = "ATTACH DATABASE ':memory:' AS INFORMATION_SCHEMA";    // (no ATTACH inside a transaction)
				cmd.ExecuteNonQuery();
			}
			// Every login is the catalog's owner, dbo; SCOPE_IDENTITY is the rowid of the session's last insert.
			db.CreateFunction("USER_NAME", () => "dbo");
			SqliteConnection session = db;
			db.CreateFunction("SCOPE_IDENTITY", () => SQLitePCL.raw.sqlite3_last_insert_rowid(session.Handle), false);
			catalog = name;
			return true;
		}

		// The INFORMATION_SCHEMA views the schema importer reads, made anew from SQLite's catalog in an attached
		// in-memory database whenever a statement names them. Key constraints take made names: PK_<table>,
		// FK_<table>_<n>, and SQLite's name for the index of a UNIQUE constraint. Beside them, found by their bare
		// names, the compatibility views of the importer's "tables accessed by user" read: the one user dbo (uid 1),
		// who owns every object (a table or view numbered 2 * its rowid, its primary key constraint the next number),
		// with no roles, so no grants to read (sysprotects).
		void InformationSchema()
		{
			using (SqliteCommand cmd = db.CreateCommand())
			{
				cmd.CommandText = @"
DROP TABLE IF EXISTS INFORMATION_SCHEMA.TABLES;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.TABLE_CONSTRAINTS;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.KEY_COLUMN_USAGE;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS;
CREATE TABLE INFORMATION_SCHEMA.TABLES AS
	SELECT USER_NAME() AS TABLE_SCHEMA, name AS TABLE_NAME, CASE type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE
	FROM main.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!';
CREATE TABLE INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS
	SELECT 'PK_' || t.TABLE_NAME AS CONSTRAINT_NAME, t.TABLE_NAME, c.name AS COLUMN_NAME, c.pk AS ORDINAL_POSITION
	FROM INFORMATION_SCHEMA.TABLES t, pragma_table_info(t.TABLE_NAME, 'main') c WHERE c.pk > 0
	UNION ALL SELECT i.name, t.TABLE_NAME, c.name, c.seqno + 1
	FROM INFORMATION_SCHEMA.TABLES t, pragma_index_list(t.TABLE_NAME, 'main') i, pragma_index_info(i.name, 'main') c WHERE i.origin = 'u'
	UNION ALL SELECT 'FK_' || t.TABLE_NAME || '_' || f.id, t.TABLE_NAME, f.""from"", f.seq + 1
	FROM INFORMATION_SCHEMA.TABLES t, pragma_foreign_key_list(t.TABLE_NAME, 'main') f;
CREATE TABLE INFORMATION_SCHEMA.TABLE_CONSTRAINTS AS
	SELECT DISTINCT CONSTRAINT_NAME, TABLE_NAME, CASE substr(CONSTRAINT_NAME, 1, 3) WHEN 'PK_' THEN 'PRIMARY KEY' WHEN 'FK_' THEN 'FOREIGN KEY' ELSE 'UNIQUE' END AS CONSTRAINT_TYPE
	FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE;
-- a foreign key refers to its parent's primary key, or to the UNIQUE constraint of the columns it names
CREATE TABLE INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS AS
	SELECT 'FK_' || t.TABLE_NAME || '_' || f.id AS CONSTRAINT_NAME, coalesce(
		(SELECT 'PK_' || p.TABLE_NAME FROM INFORMATION_SCHEMA.TABLES p, pragma_table_info(p.TABLE_NAME, 'main') c
			WHERE p.TABLE_NAME = f.""table"" COLLATE NOCASE AND c.pk > 0 AND (f.""to"" IS NULL OR c.name = f.""to"" COLLATE NOCASE)),
		(SELECT k.CONSTRAINT_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE k
			WHERE k.TABLE_NAME = f.""table"" COLLATE NOCASE AND k.COLUMN_NAME = f.""to"" COLLATE NOCASE AND k.CONSTRAINT_NAME NOT LIKE 'FK!_%' ESCAPE '!')) AS UNIQUE_CONSTRAINT_NAME
	FROM INFORMATION_SCHEMA.TABLES t, pragma_foreign_key_list(t.TABLE_NAME, 'main') f WHERE f.seq = 0;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.sysusers;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.sysmembers;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.sysobjects;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.syscolumns;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.sysindexes;
DROP TABLE IF EXISTS INFORMATION_SCHEMA.sysindexkeys;
CREATE TABLE INFORMATION_SCHEMA.sysusers (uid smallint, gid smallint, name nvarchar);
INSERT INTO INFORMATION_SCHEMA.sysusers VALUES (1, 0, USER_NAME());
CREATE TABLE INFORMATION_SCHEMA.sysmembers (memberuid smallint, groupuid smallint);
CREATE TABLE INFORMATION_SCHEMA.sysobjects (name nvarchar, id int, xtype nchar, type nchar, uid smallint, parent_obj int);
INSERT INTO INFORMATION_SCHEMA.sysobjects
	SELECT name, 2 * rowid, CASE type WHEN 'view' THEN 'V ' ELSE 'U ' END, CASE type WHEN 'view' THEN 'V ' ELSE 'U ' END, 1, 0
	FROM main.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!'
	UNION ALL SELECT 'PK_' || m.name, 2 * m.rowid + 1, 'PK', 'K ', 1, 2 * m.rowid
	FROM main.sqlite_master m WHERE m.type = 'table' AND EXISTS (SELECT 1 FROM pragma_table_info(m.name, 'main') WHERE pk > 0);
CREATE TABLE INFORMATION_SCHEMA.syscolumns (id int, colid smallint, name nvarchar);
INSERT INTO INFORMATION_SCHEMA.syscolumns SELECT o.id, c.cid + 1, c.name FROM INFORMATION_SCHEMA.sysobjects o, pragma_table_info(o.name, 'main') c WHERE o.parent_obj = 0;
CREATE TABLE INFORMATION_SCHEMA.sysindexes (id int, indid smallint, name nvarchar);
INSERT INTO INFORMATION_SCHEMA.sysindexes SELECT parent_obj, 1, name FROM INFORMATION_SCHEMA.sysobjects WHERE xtype = 'PK';
CREATE TABLE INFORMATION_SCHEMA.sysindexkeys (id int, indid smallint, colid smallint, keyno smallint);
INSERT INTO INFORMATION_SCHEMA.sysindexkeys SELECT o.id, 1, c.cid + 1, c.pk FROM INFORMATION_SCHEMA.sysobjects o, pragma_table_info(o.name, 'main') c WHERE o.type = 'U ' AND c.pk > 0;";
				cmd.ExecuteNonQuery();
			}
		}

		void Log(string sql)
		{
			if (Program.LogFile == null)
				return;
			lock (Program.FileLock)
				File.AppendAllText(Program.LogFile, catalog.ToUpperInvariant() + "\t" + Regex.Replace(sql.Trim(), @"\s*[\r\n]+\s*", " ") + "\n");
		}

		#endregion

		#region TDS framing and tokens

		// Reads one message (one or more packets up to the end-of-message bit) with the status of its first
		// packet; null when the client has gone.
		byte[] ReadMessage(out byte type, out byte status)
		{
			var body = new MemoryStream();
			type = status = 0;
			for (bool first = true; ; first = false)
			{
				byte[] header = ReadExact(8, first);
				if (header == null)
					return null;
				if (first)
				{
					type = header[0];
					status = header[1];
				}
				status |= (byte)(header[1] & 0x02);    // "ignore" may come on the last packet
				byte[] payload = ReadExact((header[2] << 8 | header[3]) - 8, false);
				body.Write(payload, 0, payload.Length);
				if ((header[1] & 1) != 0)
					return body.ToArray();
			}
		}

		byte[] ReadExact(int count, bool endAllowed)
		{
			var buffer = new byte[count];
			for (int got = 0, n; got < count; got += n)
				if ((n = net.Read(buffer, got, count - got)) == 0)
				{
					if (got == 0 && endAllowed)
						return null;
					throw new IOException("connection closed inside a packet");
				}
			return buffer;
		}

		// Sends a reply message, cut into packets of the size agreed at login.
		void Send(byte[] data)
		{
			int max = packetSize - 8, pos = 0;
			byte id = 1;
			do
			{
				int n = Math.Min(max, data.Length - pos);
				var p = new byte[n + 8];
				p[0] = Reply;
				p[1] = (byte)(pos + n == data.Length ? 1 : 0);
				p[2] = (byte)((n + 8) >> 8);
				p[3] = (byte)(n + 8);
				p[5] = 0x33;    // server process id
				p[6] = id++;
				Buffer.BlockCopy(data, pos, p, 8, n);
				net.Write(p, 0, p.Length);
				pos += n;
			} while (pos < data.Length);
		}

		static byte[] Tokens(Action<BinaryWriter> write)
		{
			var ms = new MemoryStream();
			using (var w = new BinaryWriter(ms))
				write(w);
			return ms.ToArray();
		}

		// A token with a 2-byte length before its body (or, for COLMETADATA, a 2-byte column count).
		static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
		{
			byte[] b = Tokens(body);
			Token(w, token, b.Length, x => x.Write(b));
		}

		static void Token(BinaryWriter w, byte token, int lengthOrCount, Action<BinaryWriter> body)
		{
			w.Write(token);
			w.Write((ushort)lengthOrCount);
			body(w);
		}

		static void EnvChange(BinaryWriter w, byte type, string newValue, string oldValue)
		{
			Token(w, 0xE3, b => { b.Write(type); BVarChar(b, newValue); BVarChar(b, oldValue); });
		}

		static void Error(BinaryWriter w, int number, byte severity, string message)
		{
			Token(w, 0xAA, b =>
			{
				b.Write(number);
				b.Write((byte)1);                     // state
				b.Write(severity);                    // class 11 and up makes SqlClient throw SqlException
				b.Write((ushort)message.Length);
				b.Write(Encoding.Unicode.GetBytes(message));
				BVarChar(b, "SqlServerStandIn");     // server
				BVarChar(b, "");                     // procedure
				b.Write(1);                          // line
			});
		}

		static void Done(BinaryWriter w, int status, int command, long rows)
		{
			w.Write((byte)0xFD);
			w.Write((ushort)status);
			w.Write((ushort)command);
			w.Write(rows);
		}

		static byte[] Concat(byte[] a, byte[] b)
		{
			var both = new byte[a.Length + b.Length];
			a.CopyTo(both, 0);
			b.CopyTo(both, a.Length);
			return both;
		}

		static void BVarChar(BinaryWriter w, string s)
		{
			w.Write((byte)s.Length);
			w.Write(Encoding.Unicode.GetBytes(s));
		}

		static string Text(object v)
		{
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
