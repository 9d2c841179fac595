/// <summary>
/// Signature for a callback that receives an ObjectLoader and returns nothing.
/// </summary>
public delegate void CallBackLoad(ObjectLoader a_loader);
