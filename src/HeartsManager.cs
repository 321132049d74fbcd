/*
 * Counts the player's extra lives from shop purchases: the first Instance access builds the
 * manager and sums the item quantities of every bought product whose sku contains "heart". SetItem
 * adds a new purchase's quantities, and GetLives hands the total to GameController.ResetValues.
 */
using System;

public class HeartsManager
{
    private int lives = 0;
    private static HeartsManager _instance;
    private string sku = "heart";

    public static HeartsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Instantiate();
            }
            return _instance;
        }
    }

    public static void Instantiate()
    {
        _instance = new HeartsManager();
        _instance.Load();
    }

    void Load()
    {
        lives = 0;
        // Contains matches anywhere in the sku; products with null items add nothing.
        var productes = Array.FindAll(ShopManager.Instance.GetBougtProducts(), (p) => { return p.sku.Contains(_instance.sku); });
        foreach (var p in productes)
        {
            if (p.items != null)
            {
                foreach (var item in p.items)
                {
                    lives = lives + item.quantity;
                }
            }
        }
    }

    public void SetItem(Product product)
    {
        foreach (var item in product.items)
        {
            lives = lives + item.quantity;
        }
    }

    public int GetLives()
    {
        return lives;
    }
}
