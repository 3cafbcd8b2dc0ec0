/// Defines a contract for a storage class for purchasable products.
/// 
/// Used for registering and tracking purchases.
using Boo.Lang;

/// <summary>
/// Stores purchases by product id and numeric settings by id.
/// </summary>
public interface PurchaseStore
{
    void purchase(string id);

    void remove(string id);

    bool isPurchased(string id);

    /// <summary>
    /// Duck-typed getters return object, so callers must cast the result.
    /// </summary>
    object isFirstPurchaseMade { [DuckTyped] get; }

    object purchaseMade { [DuckTyped] get; }

    void resetAllPurchases();

    double retrieveSetting(string id);

    void storeSetting(string id, double value);

    object userSegment { [DuckTyped] get; }

    void saveUserSegment(string segment);
}
