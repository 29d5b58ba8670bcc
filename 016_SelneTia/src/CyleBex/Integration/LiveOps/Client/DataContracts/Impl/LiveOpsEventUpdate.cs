/*
 * Maps a live-ops event update from parsed JSON into a chain of objects: update, event, collection
 * and collectible. Each Read sets only the properties whose keys are present, so missing keys
 * leave null, false or the default time. Nested objects are built through Utils.ToObject, which
 * creates the type and calls its Read.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.Integration.LiveOps.Client.DataContracts.Impl
{
	internal class LiveOpsEventUpdate : ILiveOpsEventUpdate, IJSonReadable
	{
		private const string TimestampKey = "timestamp";
		private const string LiveOpsEventKey = "liveops_event";
		
		public LiveOpsEventUpdate()
		{
		}

		public DateTime Timestamp { get; private set; }
		public ILiveOpsEvent LiveOpsEvent { get; private set; }

		public void Read(IJSonObject input)
		{
			if (input.Contains(TimestampKey))
			{
				// Converted to UTC when the text parses; a bad value leaves the default DateTime.
				Timestamp = Utils.ToDateTime(input[TimestampKey]);
			}
			if (input.Contains(LiveOpsEventKey))
			{
				// A new event object is built on each Read and replaces any earlier one; it is not
				// merged.
				LiveOpsEvent = Utils.ToObject<LiveOpsEvent>(input[LiveOpsEventKey]);
			}
		}
	}

	internal class LiveOpsEvent : ILiveOpsEvent, IJSonReadable
	{
		private const string IdKey = "id";
		private const string InternalNameKey = "internal_name";
		private const string LiveOpsCollectionKey = "collection";
		private const string UpdatedKey = "updated";
		
		public LiveOpsEvent()
		{
		}
		
		public string Id { get; private set; }
		public string InternalName { get; private set; }
		public ILiveOpsCollection LiveOpsCollection { get; private set; }
		public bool Updated { get; private set; }
		
		public void Read(IJSonObject input)
		{
			if (input.Contains(IdKey))
			{
				Id = input[IdKey].StringValue;
			}
			if (input.Contains(InternalNameKey))
			{
				InternalName = input[InternalNameKey].StringValue;
			}

			if (input.Contains(LiveOpsCollectionKey))
			{
				LiveOpsCollection = Utils.ToObject<LiveOpsCollection>(input[LiveOpsCollectionKey]);
			}
			if (input.Contains(UpdatedKey))
			{
				Updated = input[UpdatedKey].BooleanValue;
			}
		}
	}

	internal class LiveOpsCollection : ILiveOpsCollection, IJSonReadable
	{
		private const string IdKey = "id";
		private const string InternalNameKey = "internal_name";
		private const string LiveOpsCollectibleKey = "collectibles"; 
		
		public LiveOpsCollection()
		{
		}
		
		public string Id { get; private set; }
		public string InternalName { get; private set; }
		public ILiveOpsCollectible LiveOpsCollectible { get; private set; }
		
		public void Read(IJSonObject input)
		{
			if (input.Contains(IdKey))
			{
				Id = input[IdKey].StringValue;
			}
			if (input.Contains(InternalNameKey))
			{
				InternalName = input[InternalNameKey].StringValue;
			}

			if (input.Contains(LiveOpsCollectibleKey))
			{
				LiveOpsCollectible = Utils.ToObject<LiveOpsCollectible>(input[LiveOpsCollectibleKey]);
			}
		}
	}

	internal class LiveOpsCollectible : ILiveOpsCollectible, IJSonReadable
	{
		private const string IdKey = "id";
		private const string InternalNameKey = "internal_name";

		public LiveOpsCollectible()
		{
		}
		
		public string Id { get; private set; }
		public string InternalName { get; private set; }
		
		public void Read(IJSonObject input)
		{
			if (input.Contains(IdKey))
			{
				Id = input[IdKey].StringValue;
			}
			if (input.Contains(InternalNameKey))
			{
				InternalName = input[InternalNameKey].StringValue;
			}
		}
	}

	internal class Utils
	{
		/// <summary>
		/// Parses with the current culture. On failure, TryParse leaves default(DateTime), which is
		/// logged and returned. On success, the value is converted to UTC, so text without an
		/// offset is treated as local time.
		/// </summary>
		public static DateTime ToDateTime(IJSonObject obj)
		{
			DateTime result;
            if (!DateTime.TryParse(obj.StringValue, out result))
            {
				Log.Warn(obj, "Failed to parse: {0}", obj);
            }
            else
            {
                result = result.ToUniversalTime();
            }
            return result;
		}

		/// <summary>
		/// Works for any contract with a parameterless constructor and Read, which is why each
		/// class here declares an empty constructor.
		/// </summary>
		public static T ToObject<T>(IJSonObject input) where T : class, IJSonReadable, new()
		{
			T t = new T();
			t.Read(input);
			return t;
		}
	}
}
