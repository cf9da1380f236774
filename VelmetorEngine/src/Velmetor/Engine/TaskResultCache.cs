using DiffMatchPatch;
using Newtonsoft.Json;
using Velmetor.Engine.Properties;
using Velmetor.SharedTools;
using System;
using System.Collections.Generic;

namespace Velmetor.Engine
{
	/// <summary>
	/// Keeps the last result of each task, so an unchanged result can be skipped and a changed one
	/// sent as a diff. Rows older than 7 days are removed when the instance is built.
	/// </summary>
	internal class TaskResultCache
	{
		//Singleton Instance.
		static TaskResultCache _instance;

		//The database object is managing the caching of task results.
		private readonly SQLiteHelper _cacheDB;

		// <summary>
		// Gets an instance of the <see cref="TaskResultCache"/> class. It uses the Singleton pattern to return only
		// one instance per process. 
		// </summary>
		public static TaskResultCache GetInstance()
		{
			if (_instance == null)
			{
				_instance = new TaskResultCache();
			}
			//we simply return the instance of this class.
			return _instance;
		}

		// <summary>
		// Initializes a new instance of the <see cref="TaskResultCache"/> class.
		// </summary>
		private TaskResultCache()
		{
			//construct a SQLiteHelper object using the constant resources.
			//we tell the SQLiteHelper to support a connection pool, the capacity
			//is also set by the constant resources.
			_cacheDB = new SQLiteHelper(
				ConstantResources.TaskResultCacheFileName,
				ConstantResources.TaskResultCachePassword,
				Convert.ToInt32(ConstantResources.TaskResultCachePoolSize));

			//Make sure that the Cache Table is existing.
			_cacheDB.MakeSureThatTableExists(
				ConstantResources.TaskResultCacheTableName,
				ConstantResources.TaskResultCacheTableCreationScript);

			//Delete all entries in the result cache that are older
			//than 7 days.
			DeleteAllOldEntries();
		}

		private static string GetMessageDiff(string oldMessage, string newMessage)
		{
			try
			{
				var diffMatchPatch = new diff_match_patch();
				// The third argument is diff-match-patch's checklines flag. Texts over 25000 chars
				// first get a line-level pass, which is faster but gives a coarser diff.
				List<Diff> messageDiff = diffMatchPatch.diff_main(
					oldMessage,
					newMessage,
					(oldMessage.Length > 25000 || newMessage.Length > 25000));

				// patch_make turns the diff list into patches, and their JSON form is what is sent
				// in place of the message.
				return JsonConvert.SerializeObject(diffMatchPatch.patch_make(messageDiff));
			}
			catch (Exception)
			{
				// An empty string makes Cache keep the full message, so any diff failure degrades
				// to a full send.
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns true only when the result is unchanged and the server is not waiting for it. On
		/// return, resultMessage holds one of three things: the normalized full text, a JSON patch
		/// (then resultMessageDiffBaseHash is set), or an empty string (then
		/// resultMessageNotModified is true).
		/// </summary>
		internal bool Cache(int taskId, ref string resultMessage, out string resultMessageHash, out bool resultMessageNotModified, out string resultMessageDiffBaseHash)
		{
			// Line endings are normalized before hashing so that CRLF and LF versions of the same
			// text get the same hash. The caller also receives the normalized text through the ref
			// parameter.
			var normalizedResultMessage = resultMessage.Replace("\r\n", "\n");
			resultMessage = normalizedResultMessage;

			//compute the hash code of the new message.
			resultMessageHash = Hash.GetHashString(normalizedResultMessage);
			// A null diff base hash means resultMessage holds full text, not a patch.
			resultMessageDiffBaseHash = null;
			resultMessageNotModified = false;

			// The stored entry must be read before any write, because both the match check and the
			// diff base come from it.
			var cacheDbItem = GetEntry(taskId);
			//if the cached item equals to null, the item is not cached.
			if (cacheDbItem == null)
			{
				InsertEntry(taskId, normalizedResultMessage, resultMessageHash, false);
			}
			else
			{
				//Transform the cacheDbItem into a nice CacheObject structure.
				var cacheObject = CacheObject.Create(cacheDbItem);
				if (cacheObject == null)
				{
					// An unreadable row is replaced, and false is returned so the full message is
					// sent.
					DeleteEntry(taskId);
					InsertEntry(taskId, normalizedResultMessage, resultMessageHash, false);
					return false;
				}

				//does the result cache contain the new message hash?
				if (cacheObject.Hash == resultMessageHash)
				{
					//the message is the same - it has not changed.
					//If the server has expected a response, an empty message is sent
					//and marked as not modified, then the flag is reset.
					if (cacheObject.ServerExpectedResponse)
					{
						// The server asked for this result but already holds the same hash, so an
						// empty message flagged as not modified is enough. The flag is then
						// cleared, so the next identical result returns true.
						resultMessage = string.Empty;
						resultMessageNotModified = true;

						SetCacheObjectServerExpectedResponse(cacheObject.TaskId, false);
						return false;
					}

					// True is returned only here: the result is unchanged and the server is not
					// waiting for it, so the caller may skip sending. Every other path returns
					// false.
					return true;
				}
				else
				{
					//the new hash code of the task result is different to the hash code of the cache entry.
					//If the cached message is valid, a diff based on it is sent when it is shorter than the whole message.
					if (!string.IsNullOrWhiteSpace(cacheObject.LastMessage) && Hash.GetHashString(cacheObject.LastMessage) == cacheObject.Hash)
					{
						// A diff is built only when the stored text still hashes to the stored
						// hash. Rows written by SetHash have a null message and always fall
						// through to a full send.
						var messageDiff = GetMessageDiff(cacheObject.LastMessage, resultMessage);
						if (!string.IsNullOrEmpty(messageDiff))
						{
							// The diff is used only when it is shorter. For example, a 10000-char
							// result with an 800-char patch is sent as the patch plus its base
							// hash; a 900-char patch against an 850-char result is not.
							if (messageDiff.Length < normalizedResultMessage.Length)
							{
								// The base hash tells the receiver which earlier text the patch
								// applies to. It is the old hash, not resultMessageHash.
								resultMessageDiffBaseHash = cacheObject.Hash;
								resultMessage = messageDiff;
							}
							else
							{
								resultMessage = normalizedResultMessage;
							}
						}
					}

					// The full normalized text is stored, never the diff, so it can serve as the
					// base of the next diff.
					UpdateEntry(cacheObject.TaskId, normalizedResultMessage, resultMessageHash, false);
				}
			}
			return false;
		}

		/// <summary>
		/// Records the hash the server holds for a task and marks that the server expects a
		/// response for it.
		/// </summary>
		public void SetHash(int taskId, string hash)
		{
			//get the task result of the given task.
			var cacheDbItem = GetEntry(taskId);
			if (cacheDbItem == null)
			{
				// Stores only the server's hash with the expected-response flag set. A later
				// identical result then answers with an empty not-modified message.
				InsertEntry(taskId, null, hash, true);
				return;
			}

			//Transform the cacheDbItem into a nice CacheObject structure.
			var cacheObject = CacheObject.Create(cacheDbItem);
			if (cacheObject == null)
			{
				DeleteEntry(taskId);
				InsertEntry(taskId, null, hash, true);
				return;
			}

			// The stored message is kept, so it can still serve as a diff base for the next Cache
			// call.
			if (cacheObject.Hash == hash)
			{
				//the stored hash equals the new hash.
				//mark  that the server has expected a response.
				SetCacheObjectServerExpectedResponse(taskId, true);
				return;
			}

			// A differing hash from the server clears both message and hash. The next Cache can
			// then neither match nor diff, and sends the full result.
			UpdateEntry(cacheObject.TaskId, null, null, true);
		}

		private SQLiteHelper.DBItem GetEntry(int taskId)
		{
			return
				_cacheDB.ExecuteQueryFirstOrDefault(
					ConstantResources.TaskResultCacheQueryGetByTaskId,
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameTaskId, taskId));
		}

		/// <summary>
		/// The UtcNow date written here is what DeleteAllOldEntries compares against.
		/// </summary>
		private void InsertEntry(int taskId, string message, string hash, bool serverExpectedResponse)
		{
			_cacheDB.ExecuteScript(
				ConstantResources.TaskResultCacheQueryInsertItem,
				new List<SQLiteHelper.DBParameter>
				{
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameTaskId, taskId),
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameMessage, message),
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameHash, hash),
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameServerExpectedResponse, serverExpectedResponse),
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameDate, DateTime.UtcNow)
				});
		}

		private void DeleteEntry(int taskId)
		{
			_cacheDB.ExecuteScript(
				ConstantResources.TaskResultCacheQueryDeleteByTaskId,
				new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameTaskId, taskId));
		}

		private void UpdateEntry(int taskId, string message, string hash, bool serverExpectedResponse)
		{
			_cacheDB.ExecuteScript(
				ConstantResources.TaskResultCacheQueryUpdateByTaskId,
				new List<SQLiteHelper.DBParameter>
				{
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameTaskId, taskId),
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameMessage, message),
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameHash, hash),
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameServerExpectedResponse, serverExpectedResponse)
				});
		}

		private void SetCacheObjectServerExpectedResponse(int taskId, bool serverExpectedResponse)
		{
			_cacheDB.ExecuteScript(
				ConstantResources.TaskResultCacheQueryUpdateServerExpectedResponseByTaskId,
				new List<SQLiteHelper.DBParameter>
				{
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameTaskId, taskId),
					new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameServerExpectedResponse, serverExpectedResponse)
				});
		}

		/// <summary>
		/// The cutoff is in UTC, like the insert date. For example, a start at day 10 removes rows
		/// dated before day 3.
		/// </summary>
		private void DeleteAllOldEntries()
		{
			_cacheDB.ExecuteScript(
				ConstantResources.TaskResultCacheQueryDeleteByDateOfModificationOlderThan,
				new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameDate, DateTime.UtcNow.AddDays(-7)));
		}

		internal class CacheObject
		{
			/// <summary>
			/// Fields whose column is NULL keep their defaults: TaskId 0, Hash and LastMessage
			/// null, ServerExpectedResponse false.
			/// </summary>
			internal int TaskId;

			internal string Hash;

			internal string LastMessage;

			internal bool ServerExpectedResponse;

			internal static CacheObject Create(SQLiteHelper.DBItem dbObject)
			{
				var cacheObject = new CacheObject();

				try
				{
					// Null columns keep their default values. Any read error yields null, and
					// callers then rebuild the row.
					if (dbObject[ConstantResources.TaskResultCacheColumnNameTaskId] != null)
						cacheObject.TaskId = dbObject.GetInt32(ConstantResources.TaskResultCacheColumnNameTaskId);

					if (dbObject[ConstantResources.TaskResultCacheColumnNameHash] != null)
						cacheObject.Hash = dbObject.GetString(ConstantResources.TaskResultCacheColumnNameHash);

					if (dbObject[ConstantResources.TaskResultCacheColumnNameMessage] != null)
						cacheObject.LastMessage = dbObject.GetString(ConstantResources.TaskResultCacheColumnNameMessage);

					if (dbObject[ConstantResources.TaskResultCacheColumnNameServerExpectedResponse] != null)
						cacheObject.ServerExpectedResponse = dbObject.GetBool(ConstantResources.TaskResultCacheColumnNameServerExpectedResponse);
				}
				catch
				{
					return null;
				}

				return cacheObject;
			}
		}
	}
}
