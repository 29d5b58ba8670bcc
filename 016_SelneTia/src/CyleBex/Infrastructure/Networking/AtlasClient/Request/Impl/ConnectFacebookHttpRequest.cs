/*
 * Builds the form post that sends a social profile: network user id, names, email, gender, locale,
 * location, birthday, photo, currency and timezone, on top of the token, client and version fields
 * set by DefaultHttpRequest. Each profile property reads and writes one named field of the
 * inherited FormData. The request-based constructor copies fourteen values from a
 * ConnectFacebookRequest through those property setters, so the setters' null checks decide which
 * fields reach the form.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class ConnectFacebookHttpRequest: DefaultHttpRequest
  {
    #region constants

    /// <summary>
    /// Form field names sent to the server. Each key pairs with one property below, so renaming a
    /// key changes what the server receives.
    /// </summary>
    private const string NetworkUserIdKey = "network_user_id";

    private const string FirstNameKey = "first_name";

    private const string LastNameKey = "last_name";

    private const string NameKey = "name";

    private const string EmailKey = "email";

    private const string GenderKey = "gender";

    private const string LocaleKey = "locale";

    private const string CountryKey = "country";

    private const string StateKey = "state";

    private const string CityKey = "city";

    private const string BirthdayKey = "birthday";

    private const string PhotoKey = "photo";

    private const string CurrencyKey = "currency";

    private const string TimezoneKey = "timezone";

    #endregion

    #region Constructor

    public ConnectFacebookHttpRequest(string apiToken, string client, string version)
      : base(apiToken, client, version)
    {
    }

    /// <summary>
    /// Chains to the three-argument constructor first, so api_token, client and version are in
    /// FormData before any profile field is added.
    /// </summary>
    public ConnectFacebookHttpRequest(string apiToken, string client, string version, ConnectFacebookRequest request)
      : this(apiToken, client, version)
    {
      // Each assignment runs a property setter rather than writing to FormData directly, so a null
      // profile value from the request adds no field.
      NetworkUserId = request.NetworkUserId;
      FirstName = request.FirstName;
      LastName = request.LastName;
      Name = request.Name;
      Email = request.Email;
      Gender = request.Gender;
      Locale = request.Locale;
      Country = request.Country;
      State = request.State;
      City = request.City;
      Birthday = request.Birthday;
      Photo = request.Photo;
      Currency = request.Currency;
      Timezone = request.Timezone;
    }

    #endregion

    #region Properties

    public string NetworkUserId
    {
      // The getter reads the field back out of FormData. When the setter skipped a null, this
      // property never added the key.
      get { return FormData.Get<string>(NetworkUserIdKey); }
      set
      {
        // Null is skipped instead of stored, so an unknown value adds no network_user_id field to
        // the post.
        if (value != null)
        {
          FormData.Add(NetworkUserIdKey, value);
        }
      }
    }

    public string FirstName
    {
      get { return FormData.Get<string>(FirstNameKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(FirstNameKey, value);
        }
      }
    }

    public string LastName
    {
      get { return FormData.Get<string>(LastNameKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(LastNameKey, value);
        }
      }
    }

    public string Name
    {
      get { return FormData.Get<string>(NameKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(NameKey, value);
        }
      }
    }

    public string Email
    {
      get { return FormData.Get<string>(EmailKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(EmailKey, value);
        }
      }
    }

    public string Gender
    {
      get { return FormData.Get<string>(GenderKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(GenderKey, value);
        }
      }
    }

    public string Locale
    {
      get { return FormData.Get<string>(LocaleKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(LocaleKey, value);
        }
      }
    }

    public string Country
    {
      get { return FormData.Get<string>(CountryKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(CountryKey, value);
        }
      }
    }

    public string State
    {
      get { return FormData.Get<string>(StateKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(StateKey, value);
        }
      }
    }

    public string City
    {
      get { return FormData.Get<string>(CityKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(CityKey, value);
        }
      }
    }

    public string Birthday
    {
      get { return FormData.Get<string>(BirthdayKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(BirthdayKey, value);
        }
      }
    }

    public string Photo
    {
      get { return FormData.Get<string>(PhotoKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(PhotoKey, value);
        }
      }
    }

    public string Currency
    {
      get { return FormData.Get<string>(CurrencyKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(CurrencyKey, value);
        }
      }
    }

    public int? Timezone
    {
      // Read back as a nullable int, matching the int? stored by the setter.
      get { return FormData.Get<int?>(TimezoneKey); }
      set
      {
        // Unlike the string fields, the test here is HasValue. A null timezone adds nothing, while
        // 0 is a real value: Timezone = 0 adds the timezone field with 0.
        if (value.HasValue)
        {
          FormData.Add(TimezoneKey, value);
        }
      }
    }

    #endregion
  }
}
