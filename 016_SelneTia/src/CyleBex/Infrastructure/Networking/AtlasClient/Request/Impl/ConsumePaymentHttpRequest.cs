/*
 * Builds the form post that reports a store purchase for consumption. It adds provider, receipt,
 * product, transaction, purchase time and signature fields to the base token, client and version.
 * The request-based constructor fills these through the property setters, then adds currency,
 * offer and catalog fields straight into FormData.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class ConsumePaymentHttpRequest : DefaultHttpRequest
  {
    #region Fields

    private const string ProviderKey = "provider_id";

    private const string ReceiptDataKey = "receipt_data";

    private const string ProductIdKey = "product_id";

    private const string TransactionIdKey = "transaction_id";

    private const string PurchasedAtKey = "purchased_at";

    private const string ReceiptSignatureKey = "receipt_signature";

    #endregion

    #region Constructor

    public ConsumePaymentHttpRequest(string apiToken, string client, string version)
      : base(apiToken, client, version)
    {
    }

    /// <summary>
    /// The Provider and ReceiptData setters call FormData.Add unconditionally. The four setters
    /// after them skip null values.
    /// </summary>
    public ConsumePaymentHttpRequest(string apiToken, string client, string version, ConsumePaymentRequest request)
      : this(apiToken, client, version)
    {
      Provider = request.Provider;
      ReceiptData = request.ReceiptData;
      ProductId = request.ProductId;
      TransactionId = request.TransactionId;
      PurchasedAt = request.PurchasedAt;
      ReceiptSignature = request.ReceiptSignature;
      // The same keys as a created payment; absent values are left out of the form.
      FormData.Add("currency", request.CurrencyCode);
      FormData.Add("offer_id", request.OfferId);
      FormData.Add("catalog_id", request.CatalogId);
    }

    #endregion

    #region Properties

    public PaymentsProvider Provider
    {
      // The enum travels as its int value and the getter casts the stored int back, so renumbering
      // the enum changes what the server receives.
      get { return (PaymentsProvider) FormData.Get<int>(ProviderKey); }
      set { FormData.Add(ProviderKey, (int) value); }
    }

    public string ReceiptData
    {
      get { return FormData.Get<string>(ReceiptDataKey); }
      // There is no null check here, unlike the fields below: whatever ReceiptData holds,
      // including null, is handed to FormData.Add.
      set { FormData.Add(ReceiptDataKey, value); }
    }

    public string ProductId
    {
      get { return FormData.Get<string>(ProductIdKey); }
      set
      {
        // A null ProductId adds no product_id field. The same rule holds for TransactionId,
        // PurchasedAt and ReceiptSignature.
        if (value != null)
        {
          FormData.Add(ProductIdKey, value);
        }
      }
    }

    public string TransactionId
    {
      get { return FormData.Get<string>(TransactionIdKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(TransactionIdKey, value);
        }
      }
    }

    public string PurchasedAt
    {
      get { return FormData.Get<string>(PurchasedAtKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(PurchasedAtKey, value);
        }
      }
    }

    public string ReceiptSignature
    {
      get { return FormData.Get<string>(ReceiptSignatureKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(ReceiptSignatureKey, value);
        }
      }
    }

    #endregion
  }
}
