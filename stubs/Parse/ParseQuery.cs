// Stand-in for the Parse SDK's query (the PvP server): it finds the users kept in the local store
// file (ParseUser.StoreFile), ordered by a number field; it reads back only what was stored there.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseUser
	{
		readonly string descendingKey;

		internal ParseQuery(string descendingKey = null)
		{
			this.descendingKey = descendingKey;
		}

		/// <summary>Highest value first; users without the field come last.</summary>
		public ParseQuery<T> OrderByDescending(string key)
		{
			return new ParseQuery<T>(key);
		}

		/// <summary>The stored users (none without a store file); an unreadable store fails the task.</summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			try
			{
				IEnumerable<T> users = ParseUser.All().Cast<T>();
				if (descendingKey != null)
					users = users.OrderByDescending(u => u.Has(descendingKey) ? u.Get<double>(descendingKey) : double.MinValue);
				return Task.FromResult<IEnumerable<T>>(users.ToList());
			}
			catch (Exception e)
			{
				return Task.FromException<IEnumerable<T>>(e);
			}
		}
	}
}
