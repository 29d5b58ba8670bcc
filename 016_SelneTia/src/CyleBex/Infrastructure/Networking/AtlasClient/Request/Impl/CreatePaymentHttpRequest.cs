/*
 * Builds the form post that records a new store payment, on top of the base token, client and
 * version fields. It carries provider, product, catalog, amount, currency, transaction, purchase
 * time, receipt data and signature, plus an offer reference. The request-based constructor copies
 * each of the ten values through its property setter. Only ReceiptSignature and Ref drop nulls;
 * the other eight pass whatever they get to FormData.Add.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class CreatePaymentHttpRequest : DefaultHttpRequest
  {
    #region Fields

    private const string ProviderKey = "provider_id";

    private const string ProductIdKey = "product_id";

    private const string CatalogIdKey = "catalog_id";

    private const string AmountKey = "amount";

    private const string CurrencyKey = "currency";

    private const string TransactionIdKey = "transaction_id";

    private const string PurchasedAtKey = "purchased_at";

    private const string ReceiptDataKey = "receipt_data";

    private const string ReceiptSignatureKey = "receipt_signature";

    /// <summary>
    /// The Ref property is sent under the offer_id key, not under a key named ref.
    /// </summary>
    private const string RefKey = "offer_id";

    #endregion

    #region Constructor

    public CreatePaymentHttpRequest(string apiToken, string client, string version) :
      base(apiToken, client, version)
    {
    }

    /// <summary>
    /// Runs after the base constructor, so api_token, client and version are already in FormData
    /// when the payment fields are added.
    /// </summary>
    public CreatePaymentHttpRequest(string apiToken, string client, string version, CreatePaymentRequest request) :
      this(apiToken, client, version)
    {
      Provider = request.Provider;
      ProductId = request.ProductId;
      CatalogId = request.CatalogId;
      Amount = request.Amount;
      Currency = request.Currency;
      TransactionId = request.TransactionId;
      PurchasedAt = request.PurchasedAt;
      ReceiptData = request.ReceiptData;
      ReceiptSignature = request.ReceiptSignature;
      Ref = request.Ref;
    }

    #endregion

    #region Properties

    public PaymentsProvider Provider
    {
      // Stored as the enum's int value and cast back on read.
      get { return (PaymentsProvider) FormData.Get<int>(ProviderKey); }
      set { FormData.Add(ProviderKey, (int) value); }
    }

    public string ProductId
    {
      get { return FormData.Get<string>(ProductIdKey); }
      set { FormData.Add(ProductIdKey, value); }
    }

    public string CatalogId
    {
      get { return FormData.Get<string>(CatalogIdKey); }
      set { FormData.Add(CatalogIdKey, value); }
    }

    public float Amount
    {
      // Amount keeps its float type in FormData and is read back with Get<float>.
      get { return FormData.Get<float>(AmountKey); }
      set { FormData.Add(AmountKey, value); }
    }

    public string Currency
    {
      get { return FormData.Get<string>(CurrencyKey); }
      set { FormData.Add(CurrencyKey, value); }
    }

    public string TransactionId
    {
      get { return FormData.Get<string>(TransactionIdKey); }
      set { FormData.Add(TransactionIdKey, value); }
    }

    public string PurchasedAt
    {
      get { return FormData.Get<string>(PurchasedAtKey); }
      set { FormData.Add(PurchasedAtKey, value); }
    }

    public string ReceiptData
    {
      get { return FormData.Get<string>(ReceiptDataKey); }
      set { FormData.Add(ReceiptDataKey, value); }
    }

    public string ReceiptSignature
    {
      get { return FormData.Get<string>(ReceiptSignatureKey); }
      set
      {
        // A null signature adds no receipt_signature field. Ref below follows the same rule under
        // offer_id.
        if (value != null)
        {
          FormData.Add(ReceiptSignatureKey, value);
        }
      }
    }

    public string Ref
    {
      get { return FormData.Get<string>(RefKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(RefKey, value);
        }
      }
    }

    #endregion
  }
}
