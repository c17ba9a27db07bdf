/// <summary>
/// 产品类：product_add creates one and calls nothing on it.
/// </summary>
public class ProductClass
{
}
