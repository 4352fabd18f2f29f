/*
 * Checks that edits to an RDataSet's ads table reach a temporary SQLite database through
 * adsTableAdapter, and that saving a row changed in the database since Fill fails. Each test gets
 * its own database file, built from schema.sql beside the test assembly and deleted on Dispose;
 * DbRows reads the table back as "id|comment|password" entries joined by ';', with NULL for a
 * missing comment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Radius.Service.UI;
using Radius.Service.UI.RDataSetTableAdapters;
using Xunit;

namespace Radius.Service.Tests
{
	/// <summary>
	/// The adapter accounts window's data path: adsTableAdapter Fill/Update/Insert/Delete through RDataSet,
	/// on a temporary database made with the shipped schema.sql. Rows with a NULL comment take the
	/// IsNull_comment branch of the designer's UPDATE/DELETE.
	/// </summary>
	public class AdsTableAdapterTests : IDisposable
	{
		/// <summary>
		/// xunit makes a new instance for each test, so the Guid gives every test a fresh file.
		/// </summary>
		readonly string dbFile = Path.Combine(Path.GetTempPath(), "ads-" + Guid.NewGuid().ToString("N") + ".db");
		readonly adsTableAdapter adapter = new adsTableAdapter();

		public AdsTableAdapterTests()
		{
			string dir = Path.GetDirectoryName(typeof(AdsTableAdapterTests).Assembly.Location);
			adapter.Connection = new SQLiteConnection("Data Source=" + dbFile);
			adapter.Connection.Open();
			using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(Path.Combine(dir, "schema.sql")), adapter.Connection))
				cmd.ExecuteNonQuery();
			// DbRows opens the connection itself, so it is left closed after the schema runs.
			adapter.Connection.Close();
		}

		public void Dispose()
		{
			adapter.Connection.Dispose();
			File.Delete(dbFile);
		}

		string DbRows()
		{
			List<string> rows = new List<string>();
			adapter.Connection.Open();
			using (SQLiteCommand cmd = new SQLiteCommand("SELECT id, comment, password FROM ads ORDER BY id", adapter.Connection))
			using (SQLiteDataReader r = cmd.ExecuteReader())
				while (r.Read())
					rows.Add(r.GetString(0) + "|" + (r.IsDBNull(1) ? "NULL" : r.GetString(1)) + "|" + r.GetString(2));
			adapter.Connection.Close();
			return string.Join(";", rows);
		}

		static DataRow Row(RDataSet ds, string id)
		{
			// Takes the first row with that id; indexing throws if none matches.
			return ds.ads.Select("id = '" + id + "'")[0];
		}

		[Fact]
		public void EditsOfTheDataSetReachTheDatabase()
		{
			Assert.Equal(1, adapter.Insert("A1", null, "p1"));
			Assert.Equal(1, adapter.Insert("A2", "c2", "p2"));

			RDataSet ds = new RDataSet();
			Assert.Equal(2, adapter.Fill(ds.ads));
			Row(ds, "A1")["password"] = "p1x";             // edit of a row with a NULL comment
			Row(ds, "A2").Delete();
			ds.ads.Rows.Add("A3", null, "p3");               // id, comment, password
			// Three rows change: the edited A1, the deleted A2 and the added A3.
			Assert.Equal(3, adapter.Update(ds.ads));
			Assert.Equal("A1|NULL|p1x;A3|NULL|p3", DbRows());

			Row(ds, "A3").Delete();                          // delete of a row with a NULL comment
			Row(ds, "A1")["comment"] = "c1";
			Assert.Equal(2, adapter.Update(ds.ads));
			Assert.Equal("A1|c1|p1x", DbRows());

			// The new comment and password come first, then the id, comment and password the row
			// must still have; here one row matches.
			Assert.Equal(1, adapter.Update("c1b", "p1y", "A1", "c1", "p1x"));
			Assert.Equal(1, adapter.Insert("A4", null, "p4"));
			Assert.Equal(1, adapter.Delete("A4", null, "p4"));
			Assert.Equal("A1|c1b|p1y", DbRows());
		}

		[Fact]
		public void SavingARowChangedMeanwhileInTheDatabaseFails()
		{
			adapter.Insert("A1", null, "p1");
			RDataSet ds = new RDataSet();
			adapter.Fill(ds.ads);
			// Changes the comment in the database behind the filled dataset, so the dataset row's
			// original NULL comment no longer matches.
			adapter.Update("c", "p1", "A1", null, "p1");

			Row(ds, "A1")["password"] = "p1x";
			// The row's UPDATE matches nothing, which the adapter reports as a concurrency
			// exception; the database keeps the other change.
			Assert.Throws<DBConcurrencyException>(() => adapter.Update(ds.ads));
			Assert.Equal("A1|c|p1", DbRows());
		}
	}
}
