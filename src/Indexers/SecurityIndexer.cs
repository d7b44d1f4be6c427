/*
 * Builds a security index over file and folder records in a MongoDB collection. Indexer first
 * writes the key descriptors for this index into the keys collection. It then starts one
 * background thread that reads each matching record's access rules and stores them on that record
 * with a timestamp. The path argument selects the records: "query" reuses Program._bl.LastQuery,
 * null takes all unzipped files and folders, and any other string limits the records to that
 * fullname prefix. The caller polls progress, message and completion through the getters, and Stop
 * sets a flag the worker checks after each record. Every run ends with a balloon tip on the icon
 * given to SetNotify.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

namespace minermoleGUIcs.Indexers
{
	class SecurityIndexer: Indexer_I
	{
		/// <summary>
		/// The collection of key descriptors that IndexKeysSecurity writes.
		/// </summary>
		private MongoCollection<BsonDocument> keys;
		/// <summary>
		/// The collection of file and folder records that is read and updated with Security data.
		/// </summary>
		private MongoCollection<BsonDocument> things;
		private Thread _thread;

		/// <summary>
		/// The worker thread writes these fields and the polling getters read them, while _stop is
		/// written by the caller and read by the worker.
		/// </summary>
		private string _message;
		private bool _done;
		private bool _stop;
		private int _progr;
		private string _path;
		
		private NotifyIcon		_noticon;
		
		private string _filter;

		/*
		 * Method: Indexer - run indexer in separate thread
		 */
		public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path )
		{
			keys = key;
			things = what;
			_done = false;
			_filter = options;
			
			// The key dictionary is saved synchronously before any thread starts. If it fails,
			// _done is set and no thread runs, so a poller sees completion with the error message
			// at once.
			if( !IndexKeysSecurity() )
			{
				_done = true;
				_message = "Indexing key save error!";
				return;
			}
			
			_path = path;
			
			// The value "query" is compared as a string, so a real path cannot select IndexQuery.
			if( path == "query" )
			{
				_thread = new Thread(new ThreadStart(IndexQuery));
				_thread.Start();
			}
			else if ( path == null )
			{
				_thread = new Thread(new ThreadStart(IndexSec));
				_thread.Start();
			}
			else
			{
				_thread = new Thread(new ThreadStart(IndexPath));
				_thread.Start();
			}
		}

		/*
		 * Method: GetPosition - get current position for progress bar
		 */
		public int GetPosition()
		{
			return _progr;
		}

		/*
		 * Method: GetMessage - text message about indexing process
		 */
		public string GetMessage()
		{
			return _message;
		}

		/*
		 * Method: GetStatus - status of indexing - done or no
		 */
		public bool GetStatus()
		{
			return _done;
		}

		/*
		 * Method: Stop
		 */
		public void Stop()
		{
			_stop = true;	// it's mean stop indexing process
		}

		public void SetNotify( NotifyIcon not )
		{
			_noticon = not;
		}

		/*
		 * Method: SecurityIndexer - constructor
		 */
		public SecurityIndexer()
		{
		}

		/*
		 * Method: SaveKey - save one "index key"
		 */
		private void SaveKey( BsonDocument d )
		{
			// Try to find rule in enter dictionary
			IMongoQuery query = Query.EQ("name", d["name"]);
			// SaveKey is an upsert keyed on "name". Copying the existing _id makes Save replace
			// that document, so running the indexer twice still leaves one "objtype" key.
			BsonDocument db = keys.FindOne(query);

			// if found - update it, else insert new rule
			if( db != null )
			{
				d["_id"] = db["_id"];
				keys.Save(d);
			}
            else
			    keys.Insert(d);
		}

		/*
		 * Method: IndexKeysSecurity - create dictionary of security index keys
		 */
		public bool IndexKeysSecurity()
		{
			// If any save throws, the method returns false, and the keys saved before it stay in
			// the collection.
			try
			{
				// File Type
				BsonDocument d = new BsonDocument();
				d["order"] = 1;
				d["name"] = "objtype";
				d["type"] = "string";
				d["description"] = "Type (file, folder)";
				SaveKey(d);

				// File Name
				d = new BsonDocument();
				d["order"] = 2;
				d["name"] = "name";
				d["type"] = "string";
				d["description"] = "Name";
				SaveKey(d);

				// Security attributes
				d = new BsonDocument();
				d["order"] = 1001;
				d["name"] = "Security";
				d["type"] = "string";
				d["description"] = "Security attributes";
				SaveKey(d);

				// File Version
				d = new BsonDocument();
				d["order"] = 999;
				d["name"] = "version";
				d["type"] = "number";
				d["description"] = "Version";
				SaveKey(d);
			}
			catch
			{
				return false;
			}

			return true;
		}

		private List<string> ListDirectorySecurity(string FileName)
		{
			List<string> rtn = new List<string>();
			DirectoryInfo dir = new DirectoryInfo(FileName);
			DirectorySecurity sec = dir.GetAccessControl();
			// Gets explicit and inherited rules with identities resolved to account names. Each
			// rule becomes one "account: rights" string, for example "BUILTIN\Administrators:
			// FullControl".
			AuthorizationRuleCollection auth = sec.GetAccessRules(true, true, typeof(NTAccount));
			foreach (FileSystemAccessRule entry in auth)
			{
				rtn.Add(entry.IdentityReference.ToString() + ": " + entry.FileSystemRights.ToString() );
			}
			return rtn;
		}

		/*
		 * Method: IndexQuery - enmerate files in previos query
		 */
		public void IndexQuery()
		{
			// copy last query
			QueryDocument query = new QueryDocument( (BsonDocument)Program._bl.LastQuery.Clone() );
			
			// Collect data
			long count = things.Count(query);
			long all = 0;
			long index = 0;

			MongoCursor<BsonDocument> cursor = things.Find(query);
			foreach(BsonDocument doc in cursor)
			{
				if( IndexFile(doc) )
					 index++;

				all++;
				
				// This is integer percent; with all=3 and count=8, (3*100)/8 gives 37.
				_progr = (int)((all*100)/count);
				
				// Stopping at count keeps the percentage at or below 100 even if records are added
				// after Count. The stop flag is checked only after the current record is finished.
				if( all >= count || _stop == true )
					break;
			}
			
			_message = "From " + count.ToString() + " indexed " + index.ToString();

			_done = true;
			
			_noticon.ShowBalloonTip(3000,"Miner Mole Indexer", "Security indexing finished\n" + _message, ToolTipIcon.Info);
		}

		/*
		 * Method: IndexFile - index one record in file collection
		 */
		public bool IndexFile( BsonDocument doc )
		{
			try
			{
				// Any exception, such as a missing path, denied access or a failed update, returns
				// false, and the caller counts that record as not indexed.
				List<string> si = ListDirectorySecurity(doc["fullname"].ToString());

				// save to file collection
				QueryDocument query2 = new QueryDocument("_id", doc["_id"]);
				BsonDocument bdata = new BsonDocument();
				bdata.Add("Security", new BsonArray(si));
				// Adds the current UTC offset to local time, so after the driver converts local
				// times to UTC on save, the stored value shows local clock time.
				bdata.Add("indexedtime", DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now)));
				UpdateDocument update2 = new UpdateDocument();
				// $set writes only Security and indexedtime and leaves the record's other fields
				// unchanged.
				update2["$set"] = bdata;
				things.Update(query2, update2);
			}
			catch( System.Exception )
			{
				return false;
			}
			
			return true;
		}

		/*
		 * Method: IndexPath - index files under the given path
		 */
		public void IndexPath()
		{
			// create query
			QueryDocument query = new QueryDocument();
			query["objtype"] = new BsonDocument("$in", new BsonArray( new string[] { "file", "folder" } ));
			
			query["zipped"] = false;
			// The escaped, case-insensitive prefix matches path characters literally. "C:\Data"
			// matches "C:\data\a.txt" and also "C:\DataOld".
			query["fullname"] = new Regex("^" + Regex.Escape(_path), System.Text.RegularExpressions.RegexOptions.IgnoreCase );
			
			// Collect data
			long count = things.Count(query);
			long all = 0;
			long index = 0;

			MongoCursor<BsonDocument> cursor = things.Find(query);
			foreach(BsonDocument doc in cursor)
			{
				if( IndexFile(doc) )
					 index++;

				all++;
				
				_progr = (int)((all*100)/count);
				
				if( all >= count || _stop == true )
					break;
			}
			
			_message = "From " + count.ToString() + " indexed " + index.ToString();

			_done = true;
			
			_noticon.ShowBalloonTip(3000,"Miner Mole Indexer", "Security indexing finished\n" + _message, ToolTipIcon.Info);
		}

		/*
		 * Method: IndexSec - enmerate files for index them all
		 */
		public void IndexSec()
		{
			// creat query
			QueryDocument query = new QueryDocument();
			// This is the same filter as IndexPath, only without the fullname prefix.
			query["objtype"] = new BsonDocument("$in", new BsonArray( new string[] { "file", "folder" } ));
			
			query["zipped"] = false;
			
			// Collect data
			long count = things.Count(query);
			long all = 0;
			long index = 0;

			MongoCursor<BsonDocument> cursor = things.Find(query);
			foreach(BsonDocument doc in cursor)
			{
				if( IndexFile(doc) )
					 index++;

				all++;
				
				_progr = (int)((all*100)/count);
				
				if( all >= count || _stop == true )
					break;
			}
			
			_message = "From " + count.ToString() + " indexed " + index.ToString();

			_done = true;
			
			_noticon.ShowBalloonTip(3000,"Miner Mole Indexer", "Security indexing finished\n" + _message, ToolTipIcon.Info);
		}
	}
}
