// Stand-in for the game's server: its users' state kept in a file (GAME_SERVER_STATE, default run/server-state.json),
// read when the server is made and written after each command that changed it. Every public field of User is kept,
// so fields added to User are kept with it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
	public partial class Server
	{
		static readonly JsonSerializerOptions StateJson = new JsonSerializerOptions { IncludeFields = true, Converters = { new PlainValue() } };

		public string StatePath { get; private set; }
		string _savedState;

		void LoadState()
		{
			StatePath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SERVER_STATE") ?? Path.Combine("run", "server-state.json"));
			if (!File.Exists(StatePath)) return;
			_savedState = File.ReadAllText(StatePath);
			Users = JsonSerializer.Deserialize<Dictionary<string, User>>(_savedState, StateJson) ?? new Dictionary<string, User>();
		}

		void SaveState()
		{
			string text = JsonSerializer.Serialize(Users, StateJson);
			if (text == _savedState) return;
			Directory.CreateDirectory(Path.GetDirectoryName(StatePath));
			File.WriteAllText(StatePath, text);
			_savedState = text;
		}

		// The values of the state's open-typed fields (coin records, bookmarks) read back as the plain values they were
		// written from: text, whole numbers, other numbers, true / false.
		class PlainValue : JsonConverter<object>
		{
			public override object Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
			{
				int n;
				switch (reader.TokenType)
				{
					case JsonTokenType.String: return reader.GetString();
					case JsonTokenType.Number: return reader.TryGetInt32(out n) ? (object)n : reader.GetDouble();
					case JsonTokenType.True: return true;
					case JsonTokenType.False: return false;
				}
				using (JsonDocument doc = JsonDocument.ParseValue(ref reader)) return doc.RootElement.Clone();
			}

			public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
			{
				JsonSerializer.Serialize(writer, value, value.GetType(), options);
			}
		}
	}
}
