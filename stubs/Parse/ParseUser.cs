// Stand-in for the Parse SDK's user (the PvP server): users and their fields live in a local JSON
// file named by the start's setting; it reads back only what was stored there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseUser
	{
		/// <summary>The store file (the start's Parse setting).</summary>
		public static string StoreFile;

		readonly Dictionary<string, JsonElement> fields = new Dictionary<string, JsonElement>();

		public string Username
		{
			get { return Get<string>("username"); }
			set { this["username"] = value; }
		}

		public string Password
		{
			set { this["password"] = value; }
		}

		public object this[string key]
		{
			set { fields[key] = JsonSerializer.SerializeToElement(value); }
		}

		public T Get<T>(string key)
		{
			JsonElement value;
			if (!fields.TryGetValue(key, out value))
				throw new KeyNotFoundException("ParseUser has no field " + key);
			return value.Deserialize<T>();
		}

		/// <summary>A query over the stored users.</summary>
		public static ParseQuery<ParseUser> Query
		{
			get { return new ParseQuery<ParseUser>(); }
		}

		internal bool Has(string key)
		{
			return fields.ContainsKey(key);
		}

		/// <summary>Every user in the store.</summary>
		internal static List<ParseUser> All()
		{
			if (StoreFile == null || !File.Exists(StoreFile))
				return new List<ParseUser>();
			var rows = JsonSerializer.Deserialize<List<Dictionary<string, JsonElement>>>(File.ReadAllText(StoreFile));
			return rows.Select(r =>
			{
				var user = new ParseUser();
				foreach (var pair in r)
					user.fields[pair.Key] = pair.Value;
				return user;
			}).ToList();
		}

		/// <summary>Adds the user to the store; a taken name fails the task.</summary>
		public Task SignUpAsync()
		{
			List<ParseUser> users = All();
			if (users.Any(u => u.fields["username"].GetString() == Username))
				return Task.FromException(new InvalidOperationException("username " + Username + " already taken"));
			users.Add(this);
			File.WriteAllText(StoreFile, JsonSerializer.Serialize(users.Select(u => u.fields)));
			return Task.CompletedTask;
		}
	}
}
