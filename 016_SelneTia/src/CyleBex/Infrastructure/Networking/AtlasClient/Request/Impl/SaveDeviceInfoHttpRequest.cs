/*
 * Builds the form post that saves device details, all after the base fields. It carries OS,
 * device_high_level, several device ids, screen size, an attribution id, and hardware fields
 * grouped under device_info[...] keys. The request-based constructor copies seventeen values
 * through property setters, each of which skips null. It then adds system_language and
 * device_id_three straight into FormData. Getters read the same keys back.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class SaveDeviceInfoHttpRequest : DefaultHttpRequest
  {
    #region Constants

    /// <summary>
    /// This key name is shared with the version field written by the base constructor; the Version
    /// property reads and writes that shared key.
    /// </summary>
    private const string VersionKey = "version";

    private const string DeviceOsKey = "device_os";

    private const string DeviceHighLevelKey = "device_high_level";

    private const string DeviceIdKey = "device_id";

    /// <summary>
    /// SecondDeviceId is sent as device_id_new, not as device_id.
    /// </summary>
    private const string SecondDeviceIdKey = "device_id_new";

    private const string ScreenSizeKey = "screen_size";

    private const string FbAttributionIdKey = "fb_attribution_id";

    /// <summary>
    /// The hardware fields use bracketed device_info[...] names, so they travel as one grouped set.
    /// </summary>
    private const string BoardKey = "device_info[board]";

    private const string BrandKey = "device_info[brand]";

    private const string CpuAbiKey = "device_info[cpu_abi]";

    private const string DeviceKey = "device_info[device]";

    private const string ManufacturerKey = "device_info[manufacturer]";

    private const string ModelKey = "device_info[model]";

    private const string ProductKey = "device_info[product]";

    private const string TelephonyIdKey = "device_info[telephony_id]";

    /// <summary>
    /// android_id and telephony_id also sit under device_info, unlike device_id, which is a
    /// top-level field.
    /// </summary>
    private const string AndroidIdKey = "device_info[android_id]";

    private const string MacAddressKey = "device_info[mac_address]";

    #endregion

    #region Constructor

    public SaveDeviceInfoHttpRequest(string apiToken, string client, string version)
      : base(apiToken, client, version)
    {
    }

    /// <summary>
    /// Runs the base constructor first, so api_token, client and version are in FormData before the
    /// device fields. The request's Version is then applied to the same version key.
    /// </summary>
    public SaveDeviceInfoHttpRequest(string apiToken, string client, string version, SaveDeviceInfoRequest request)
      : this(apiToken, client, version)
    {
      // The setter skips a null request.Version, which leaves the version passed to the
      // constructor in place.
      Version = request.Version;
      DeviceOs = request.DeviceOs;
      DeviceHighLevel = request.DeviceHighLevel;
      DeviceId = request.DeviceId;
      SecondDeviceId = request.SecondDeviceId;
      ScreenSize = request.ScreenSize;
      FbAttributionId = request.FbAttributionId;
      Board = request.Board;
      Brand = request.Brand;
      CpuAbi = request.CpuAbi;
      Device = request.Device;
      Manufacturer = request.Manufacturer;
      Model = request.Model;
      Product = request.Product;
      TelephonyId = request.TelephonyId;
      AndroidId = request.AndroidId;
      MacAddress = request.MacAddress;
      // Under the device data's own names; absent values are left out.
      FormData.Add("system_language", request.SystemLanguage);
      // device_id_three is a separate key from device_id and device_id_new.
      FormData.Add("device_id_three", request.DeviceIdThree);
    }

    #endregion

    #region Properties

    public string Version
    {
      get { return FormData.Get<string>(VersionKey); }
      set
      {
        // Only null is skipped; an empty string is still added.
        if (value != null)
        {
          FormData.Add(VersionKey, value);
        }
      }
    }

    public string DeviceOs
    {
      get { return FormData.Get<string>(DeviceOsKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(DeviceOsKey, value);
        }
      }
    }
 
    public string DeviceHighLevel
    {
      get { return FormData.Get<string>(DeviceHighLevelKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(DeviceHighLevelKey, value);
        }
      }
    }

    public string DeviceId
    {
      // Reads back whatever device_id holds; the setter below adds nothing for a null id.
      get { return FormData.Get<string>(DeviceIdKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(DeviceIdKey, value);
        }
      }
    }

    public string SecondDeviceId
    {
      get { return FormData.Get<string>(SecondDeviceIdKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(SecondDeviceIdKey, value);
        }
      }
    }

    public string ScreenSize
    {
      // Screen size is kept as text, with no parsing or format check here.
      get { return FormData.Get<string>(ScreenSizeKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(ScreenSizeKey, value);
        }
      }
    }

    public string FbAttributionId
    {
      // fb_attribution_id is a top-level field, not part of device_info.
      get { return FormData.Get<string>(FbAttributionIdKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(FbAttributionIdKey, value);
        }
      }
    }

    public string Board
    {
      get { return FormData.Get<string>(BoardKey); }
      set
      {
        if (value != null)
        {
          // Each device_info setter adds its bracketed key only for a non-null value; for example,
          // Board = null adds no device_info[board].
          FormData.Add(BoardKey, value);
        }
      }
    }

    public string Brand
    {
      get { return FormData.Get<string>(BrandKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(BrandKey, value);
        }
      }
    }

    public string CpuAbi
    {
      get { return FormData.Get<string>(CpuAbiKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(CpuAbiKey, value);
        }
      }
    }

    public string Device
    {
      get { return FormData.Get<string>(DeviceKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(DeviceKey, value);
        }
      }
    }

    public string Manufacturer
    {
      get { return FormData.Get<string>(ManufacturerKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(ManufacturerKey, value);
        }
      }
    }
 
    public string Model
    {
      get { return FormData.Get<string>(ModelKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(ModelKey, value);
        }
      }
    }

    public string Product
    {
      get { return FormData.Get<string>(ProductKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(ProductKey, value);
        }
      }
    }

    public string TelephonyId
    {
      get { return FormData.Get<string>(TelephonyIdKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(TelephonyIdKey, value);
        }
      }
    }

    public string AndroidId
    {
      get { return FormData.Get<string>(AndroidIdKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(AndroidIdKey, value);
        }
      }
    }
 
    public string MacAddress
    {
      get { return FormData.Get<string>(MacAddressKey); }
      set
      {
        if (value != null)
        {
          // A null MAC address adds no device_info[mac_address] field, the same as the other
          // hardware fields.
          FormData.Add(MacAddressKey, value);
        }
      }
    }

    #endregion
  }
}
