/*
 * Keeps the price and discount of each of nine shop packages in PlayerPrefs. The packageInfo
 * getter builds the entries on first access and requests current prices. On a new day, or when
 * nothing is on sale, it also requests sale values, spreads them over randomly chosen packages and
 * sets the rest to no discount. Each entry stores rawSale as the percent of the price kept and
 * sale as the shown discount, rounded to a multiple of 5. Both are reset to their defaults when
 * the stored day differs at construction. onPackageUpdated listeners run after new prices arrive.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public static class ShopPackageFunction
{

    public class ShopPackageInfo
    {
        public GameIntegerPreference sale;
        public GameIntegerPreference rawSale;
        public GameFloatPreference cost;
        public float rawCost;
        private string identify;
        public ShopPackageInfo(string _identify, float _rawCost)
        {
            identify = _identify;
            sale = new GameIntegerPreference(_identify + "sale", 0);
            rawSale = new GameIntegerPreference(_identify + "raw sale", 0);
            string today = System.DateTime.Now.ToString("dd/MM/yyyy");
            string lastDay = PlayerPrefs.GetString(_identify + "saletoday", string.Empty);
            if (!today.Equals(lastDay))
            {
                PlayerPrefs.SetString(_identify + "saletoday", today);
                sale.setValue(sale.defaultValue);
                rawSale.setValue(rawSale.defaultValue);

            }
            {
                // A price saved by setPrice wins over the built-in default; rawCost is the full
                // price before any discount.
                float price = PlayerPrefs.GetFloat(_identify + "price", _rawCost);
                rawCost = price;
                cost = new GameFloatPreference(_identify + "newPrice", price);
            }
        }
        public void setPrice(float _cost)
        {
            PlayerPrefs.SetFloat(identify + "price", _cost);
            PlayerPrefs.Save();
            rawCost = _cost;
            // Re-applying the stored rawSale recomputes the discounted price against the new full
            // price.
            setSale(rawSale.getValue());
        }
        public void setSale(int _sale)
        {
            int realSale = Mathf.Clamp(_sale, 0, 100);

            rawSale.setValue(realSale);


            PlayerPrefs.SetString(identify + "saletoday", System.DateTime.Now.ToString("dd/MM/yyyy"));
            if (realSale == 0)
            {
                sale.setValue(0);
                cost.setValue(rawCost);
            }
            else if (realSale == 100)
            {
                sale.setValue(100);
                cost.setValue(0);
            }
            else
            {
                // Worked case: rawCost 5.99 and realSale 70 give 4.193, rounded to 4. The percent
                // kept is 67, rounded to 65, so sale becomes 35 and cost becomes 3.99.
                float oldCost = rawCost * (realSale / 100f);
                float newPrice = Mathf.Round(oldCost);
                // When the rounded price would equal the full price to the nearest half, it drops
                // to one below the rounded full price. For example, rawCost 1.99 and realSale 90
                // give 2, so the price becomes 1, shown as 0.99 with a 50 percent discount.
                if (Mathf.RoundToInt(newPrice * 2f) == Mathf.RoundToInt(rawCost * 2f))
                {
                    newPrice = Mathf.RoundToInt(rawCost) - 1;

                }
                if (newPrice == 0)
                {
                    newPrice = 1;
                }


                int price = Mathf.RoundToInt(newPrice / rawCost * 100);
                int saleCanvas = Mathf.RoundToInt(price / 5f) * 5;

                if (newPrice % 1 == 0)
                {
                    newPrice -= 0.01f;
                }
                sale.setValue(Mathf.Clamp(100 - saleCanvas, 0, 100));
                this.cost.setValue(newPrice);
            }

        }

    }
    static ShopPackageInfo[] _packageInfo;



    public static ShopPackageInfo[] packageInfo
    {
        get
        {
            if (_packageInfo == null)
            {
                // Each entry's position is the index that the package cards and the sale popup
                // use, and the price callback assigns cost[i] to entry i.
                _packageInfo = new ShopPackageInfo[]{
                new ShopPackageInfo("PackageItem0", 1.99f),
                new ShopPackageInfo("PackageItem1", 5.99f),
                new ShopPackageInfo("PackageItem2", 4.99f),
                new ShopPackageInfo("PackageItem3", 5.99f),
                new ShopPackageInfo("PackageItem4", 2.99f),
                new ShopPackageInfo("PackageItem5",1.99f),
                new ShopPackageInfo("PackageItem6", 1.99f),
                new ShopPackageInfo("PackageItem7", 1.99f),
                new ShopPackageInfo("PackageItem8", 1.99f)
            };
                // _packageInfo is already assigned, so the isHasSale check below, which reads
                // prices through the package assets, gets this array rather than starting a second
                // build.
                GlobalCoinFunction.requestShopPackageValue((cost) =>
                {
                    for (int i = 0; i < _packageInfo.Length; i++)
                    {
                        _packageInfo[i].setPrice(cost[i]);
                    }
                    onPackageUpdated();
                });
                if (todayOpeningStoreOrder.hasNew() || !SalePopupController.isHasSale())
                {

                    GlobalFunction.requestSale((totalSale) =>
                     {
                         // Each requested value x becomes 100 - x, the percent of the price kept,
                         // and results of 0 or 100 are dropped, so only partial sales are applied.
                         int[] calculateSale = totalSale.Select(sale => 100 - sale).Where(aSale => aSale != 0 && aSale != 100).ToArray();

                         if (calculateSale.Length > 0)
                         {
                             todayOpeningStoreOrder.Renew();
                             UpdatePackagePreference(calculateSale);
                         }
                         else
                         {
                             Debug.Log("No sale");
                         }
                     });

                }
            }

            return _packageInfo;
        }
    }
    /// <summary>
    /// Starts as an empty action so that it can be invoked without a null check.
    /// </summary>
    public static Action onPackageUpdated = () =>
    {

    };
    public static OrderPreference todayOpeningStoreOrder = new OrderPreference(() =>
    {
        return DateTime.Now.ToString("dd/MM/yyyy");
    }, "packageInfoToday");


    public static void UpdatePackagePreference(int[] saleArray)
    {
        List<ShopPackageInfo> packageInfoCopy = packageInfo.ToList();

        List<ShopPackageInfo> packageInfoTodayCopy = new List<ShopPackageInfo>();
        for (int i = 0; i < saleArray.Length; i++)
        {
            // Each sale value goes to a different random package; once every package has one, the
            // remaining values are ignored.
            int packageIndex = UnityEngine.Random.Range(0, packageInfoCopy.Count);
            packageInfoCopy[packageIndex].setSale(saleArray[i]);

            packageInfoTodayCopy.Add(packageInfoCopy[packageIndex]);

            packageInfoCopy.RemoveAt(packageIndex);

            if (packageInfoCopy.Count == 0)
            {
                break;
            }

        }
        //Lock the rest
        foreach (ShopPackageInfo todayPackageInfo in packageInfoCopy)
        {
            // Packages that drew no sale value are set back to full price.
            todayPackageInfo.setSale(0);


        }

    }

}
