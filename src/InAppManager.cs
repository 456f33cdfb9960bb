/*
 * A fixed table of seven products, each with a store id, an amount and a display price, looked up
 * by enum or by store id. BuyProductID asks BillingService.Purchase with the product's store id.
 * On success it credits the presenter reached through MainMenuView.instance: no_ads removes ads,
 * ids starting with soft add soft money, and everything else adds hard money. The none and error
 * values have no table entry, so buying them always takes the error path.
 */
using System.Collections.Generic;
using Billing;
using UnityEngine;

/// <summary>
/// The in-app products: store ids, amounts and prices. A purchase goes to the store; an unpaid
/// answer ends in the presenter's connection-error path.
/// </summary>
public class InAppManager : MonoBehaviour
{
    public enum Products
    {
        none,
        soft_mone1,
        soft_money2,
        soft_money3,
        hard_money1,
        hard_money2,
        hard_money3,
        no_ads,
        error
    }

    public class ProductContainer
    {
        public Products product;
        public string refName;
        public int pAmount;
        public string price;
    }

    /// <summary>
    /// Prices are fixed strings, and both GetLocalizedPriceById overloads return them unchanged.
    /// </summary>
    readonly List<ProductContainer> products = new List<ProductContainer>
    {
        new ProductContainer { product = Products.soft_mone1, refName = "soft_money_1", pAmount = 5000, price = "0.99 $" },
        new ProductContainer { product = Products.soft_money2, refName = "soft_money_2", pAmount = 15000, price = "2.99 $" },
        new ProductContainer { product = Products.soft_money3, refName = "soft_money_3", pAmount = 50000, price = "7.99 $" },
        new ProductContainer { product = Products.hard_money1, refName = "hard_money_1", pAmount = 10, price = "0.99 $" },
        new ProductContainer { product = Products.hard_money2, refName = "hard_money_2", pAmount = 35, price = "2.99 $" },
        new ProductContainer { product = Products.hard_money3, refName = "hard_money_3", pAmount = 120, price = "7.99 $" },
        new ProductContainer { product = Products.no_ads, refName = "no_ads", pAmount = 0, price = "1.99 $" }
    };

    public ProductContainer GetContainerByProduct(Products _product)
    {
        return products.Find(p => p.product == _product);
    }

    public string GetLocalizedPriceById(string _refName)
    {
        ProductContainer container = products.Find(p => p.refName == _refName);
        // An unknown id gives an empty string, so the result is never null.
        return container == null ? string.Empty : container.price;
    }

    public string GetLocalizedPriceById(Products _product)
    {
        ProductContainer container = GetContainerByProduct(_product);
        return container == null ? string.Empty : container.price;
    }

    public void BuyProductID(Products _product)
    {
        ProductContainer container = GetContainerByProduct(_product);
        IMainMenuPresenter presenter = MainMenuView.instance.presenter;
        if (container == null || !BillingService.Purchase(container.refName))
        {
            presenter.inAppConnectionError();
            return;
        }
        // Routing goes by id prefix: soft_money_1 to soft_money_3 credit soft money, and
        // hard_money ids fall to the else branch. Any new id without the soft prefix would
        // therefore credit hard money.
        if (_product == Products.no_ads)
            presenter.adRemoved();
        else if (container.refName.StartsWith("soft"))
            presenter.AddSoftMoney(container.pAmount);
        else
            presenter.AddHardMoney(container.pAmount);
    }
}
