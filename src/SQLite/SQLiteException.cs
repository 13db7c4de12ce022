/*
 * An exception that carries the SQLite result code alongside its message, built through the static
 * New factory.
 */
using System;

namespace SQLite
{
	public class SQLiteException : System.Exception
	{
		public SQLite3.Result Result {get;private set;}
		
		protected SQLiteException (SQLite3.Result r,string message) : base(message)
		{
			Result = r;
		}

		public static SQLiteException New (SQLite3.Result r, string message)
		{
			return new SQLiteException (r, message);
		}
	}
}
