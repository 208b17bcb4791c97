// A stand-in for SQL Server, not the server itself: it loads the SQL script named by its first
// argument into an in-memory SQLite database, and answers SqlClient on 127.0.0.1, port 1433, with
// just enough of TDS 7.4 (prelogin, login and SQL batches), running every batch on SQLite.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
	class Program
	{
		static SqliteConnection db;

		static void Main(string[] args)
		{
			db = new SqliteConnection("Data Source=:memory:");
			db.Open();
			db.CreateFunction("year", (string date) => DateTime.Parse(date, CultureInfo.InvariantCulture).Year);
			new SqliteCommand(File.ReadAllText(args[0]), db).ExecuteNonQuery();

			TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
			listener.Start();
			Console.WriteLine("Listening on 127.0.0.1:1433");
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)).Start();
			}
		}

		static void Serve(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				byte type;
				byte[] body;
				while ((body = ReadMessage(stream, out type)) != null)
				{
					MemoryStream answer = new MemoryStream();
					BinaryWriter w = new BinaryWriter(answer, Encoding.Unicode);
					if (type == 0x12)
					{
						// PRELOGIN: VERSION and ENCRYPTION = not supported
						w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
					}
					else if (type == 0x10)
					{
						// LOGIN7: anyone is let in
						byte[] name = Encoding.Unicode.GetBytes("SqlServer");
						w.Write((byte)0xAD);
						w.Write((short)(1 + 4 + 1 + name.Length + 4));
						w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(name.Length / 2) });
						w.Write(name);
						w.Write(new byte[] { 1, 0, 0, 0 });
						WriteDone(w, 0, 0);
					}
					else if (type == 0x01)
					{
						int headers = BitConverter.ToInt32(body, 0);
						lock (db)
						{
							Run(Encoding.Unicode.GetString(body, headers, body.Length - headers), w);
						}
					}
					WriteMessage(stream, answer.ToArray());
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
			}
			client.Close();
		}

		// Runs one batch and writes its columns, rows and count as COLMETADATA, ROW and DONE tokens
		static void Run(string sql, BinaryWriter w)
		{
			using (SqliteDataReader reader = new SqliteCommand(sql, db).ExecuteReader())
			{
				long count = 0;
				if (reader.FieldCount > 0)
				{
					bool[] isInt = new bool[reader.FieldCount];
					w.Write((byte)0x81);
					w.Write((short)reader.FieldCount);
					for (int i = 0; i < reader.FieldCount; i++)
					{
						// SQLite's own rule: a declared type that holds INT is an integer
						isInt[i] = reader.GetDataTypeName(i).ToUpperInvariant().Contains("INT");
						w.Write(0);
						w.Write((short)1);
						if (isInt[i])
							w.Write(new byte[] { 0x26, 4 });
						else
							w.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
						w.Write((byte)reader.GetName(i).Length);
						w.Write(reader.GetName(i).ToCharArray());
					}
					while (reader.Read())
					{
						w.Write((byte)0xD1);
						for (int i = 0; i < reader.FieldCount; i++)
						{
							if (reader.IsDBNull(i) && isInt[i])
								w.Write((byte)0);
							else if (reader.IsDBNull(i))
								w.Write((short)-1);
							else if (isInt[i])
							{
								w.Write((byte)4);
								w.Write(reader.GetInt32(i));
							}
							else
							{
								string value = reader.GetString(i);
								w.Write((short)(value.Length * 2));
								w.Write(value.ToCharArray());
							}
						}
						count++;
					}
				}
				else
				{
					count = reader.RecordsAffected;
				}
				WriteDone(w, 0x10, count);
			}
		}

		static void WriteDone(BinaryWriter w, short status, long count)
		{
			w.Write((byte)0xFD);
			w.Write(status);
			w.Write((short)0);
			w.Write(count);
		}

		// Reads the packets of one message; null when the client has gone
		static byte[] ReadMessage(Stream stream, out byte type)
		{
			MemoryStream body = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			do
			{
				if (!ReadFull(stream, header))
					return null;
				type = header[0];
				byte[] part = new byte[(header[2] << 8 | header[3]) - 8];
				if (!ReadFull(stream, part))
					return null;
				body.Write(part, 0, part.Length);
			}
			while ((header[1] & 1) == 0);
			return body.ToArray();
		}

		static bool ReadFull(Stream stream, byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n == 0)
					return false;
				read += n;
			}
			return true;
		}

		// Writes an answer as packets of type 4 of at most 4096 bytes, the last with status 1
		static void WriteMessage(Stream stream, byte[] body)
		{
			int offset = 0;
			byte id = 1;
			do
			{
				int length = Math.Min(4096 - 8, body.Length - offset);
				bool last = offset + length == body.Length;
				stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0 }, 0, 8);
				stream.Write(body, offset, length);
				offset += length;
			}
			while (offset < body.Length);
		}
	}
}
