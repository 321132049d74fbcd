using UnityEngine;

/// <summary>
/// On an upgrade button (with UIButton and UIButtonScale): holds the product it offers.
/// </summary>
public class AvailableUpgrade : MonoBehaviour {
	public Product product;

	public void OnClickEvent() {
		ShopManager.Instance.Purchase(product);
	}
}
