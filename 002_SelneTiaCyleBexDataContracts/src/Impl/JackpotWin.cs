/*
 * Reads the fields common to every jackpot win, and builds the matching win subclass from a JSON
 * object. Create checks the type field and passes the object to Json.ToObject with the matching
 * subclass. The subclass Read methods shown here set their own Type after calling their base Read.
 * A missing or unknown type is logged as a warning and returns null.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotWin : IJackpotWin, IJSonReadable
	{
		private const string WinIdKey = "win_id";
		private const string TypeKey = "type";
		private const string TemplateIdKey = "template_id";
		private const string ValueKey = "value";
		private const string CollectedKey = "collected";

		public int Id { get; private set; }

		public string RawType { get; private set; }

		public JackpotWinType Type { get; protected set; }

		public int TemplateId { get; private set; }

		public long Value { get; private set; }

		public bool IsCollected { get; private set; }

		public virtual void Read(IJSonObject input)
		{
            // Reset first so that subclasses can overwrite it after calling base; RawType keeps
            // the original string.
            Type = JackpotWinType.Default;
			
            if(input.Contains(WinIdKey))
			{
				Id = input[WinIdKey].Int32Value;
			}

            if (input.Contains(TypeKey))
			{
                RawType = input[TypeKey].StringValue;
			}

			if (input.Contains(TemplateIdKey))
			{
				TemplateId = input[TemplateIdKey].Int32Value;
			}

			if (input.Contains(ValueKey))
			{
				// The value is read as a double and rounded with Math.Round, which rounds
				// midpoints to even by default. So 12.5 gives 12, while 13.5 gives 14.
				Value = (long)Math.Round(input[ValueKey].DoubleValue);
			}

			if (input.Contains(CollectedKey))
			{
				IsCollected = input[CollectedKey].BooleanValue;
			}
		}
        
		public static IJackpotWin Create(IJSonObject input)
        {
            if (!input.Contains(TypeKey))
            {
                Logger.Warn?.Invoke(nameof(JackpotWin), "Jackpot type is not present");
                return null;
            }

            var type = input[TypeKey].StringValue;

            switch (type)
            {
                case "single": return Json.ToObject<JackpotSingleWin>(input);
                case "multi": return Json.ToObject<JackpotMultiTierWin>(input);
                case "sap": return Json.ToObject<JackpotSapWin>(input);
                case "wap": return Json.ToObject<JackpotWapWin>(input);
                case "fixed": return Json.ToObject<JackpotFixedWin>(input);
                default:
                    Logger.Warn?.Invoke(nameof(JackpotWin), $"Unknown jackpot type: {type}");
                    return null;
            }
        }
    }
}
