/// <summary>
/// Callback type given one string, skuId; returns nothing.
/// </summary>
public delegate void PurchaseSuccessHandler(string skuId);
