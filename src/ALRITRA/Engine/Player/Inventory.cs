/*
 * Keeps the player's power-up counts and two currency balances, each in a dictionary that the
 * constructor fills for every enum value, so a lookup with a defined ID or currency always finds a
 * key. PowerUpItem is a struct, so each change to a stored item is made on a copy that must be
 * written back into the dictionary. BuyPowerUp ties the two stores together: it checks the item's
 * price against the balance, takes the price off and raises the item's quantity.
 */
using System.Collections.Generic;

namespace ALRITRA.Engine.Player
{
    public struct PowerUpItem
    {
        public enum PowerUpsIDs : byte
        {
            Crash,
            Magnet,
            Float,
        }

        private int premiumPrice;
        private int standardPrice;

        private int quantity;

        /// <summary>
        /// Both prices are fixed at 1, so each power-up costs one unit of either currency.
        /// </summary>
        public PowerUpItem(int quantity)
        {
            premiumPrice = 1;
            standardPrice = 1;
            this.quantity = quantity;
        }

        public void Add()
        {
            quantity++;
        }

        /// <summary>
        /// A currency outside the two handled cases gets a price of 0.
        /// </summary>
        public int GetPrice(Inventory.Currencies currency)
        {
            switch (currency)
            {
                case Inventory.Currencies.Premium:
                    return this.premiumPrice;
                case Inventory.Currencies.Standard:
                    return this.standardPrice;
                default:
                    return 0;
            }
        }

        public int Quantity
        {
            get
            {
                return quantity;
            }
        }

        public void SetQuantity(int quantity)
        {
            this.quantity = quantity;
        }
    }

    public class Inventory
    {
        Dictionary<PowerUpItem.PowerUpsIDs, PowerUpItem> thePowerUps;
        public enum Currencies : byte { Premium, Standard };

        Dictionary<Currencies, int> bankAccount;

        bool hasDoubler;

        public Inventory()
        {
            hasDoubler = false;
            thePowerUps = new Dictionary<PowerUpItem.PowerUpsIDs, PowerUpItem>(3);

            thePowerUps.Add(PowerUpItem.PowerUpsIDs.Crash, new PowerUpItem(0));
            thePowerUps.Add(PowerUpItem.PowerUpsIDs.Magnet, new PowerUpItem(0));
            thePowerUps.Add(PowerUpItem.PowerUpsIDs.Float, new PowerUpItem(0));

            bankAccount = new Dictionary<Currencies, int>(2);
            bankAccount.Add(Currencies.Standard, 0);
            bankAccount.Add(Currencies.Premium, 0);
        }

        /// <summary>
        /// Only reports whether a doubler can be bought: false when hasDoubler is already set, true
        /// otherwise; it changes no field.
        /// </summary>
        public bool BuyDoubler()
        {

            if (hasDoubler)
            {
                return false;
            }
            return true;
        }

        public bool HasDoubler
        {
            get
            {
                return hasDoubler;
            }
        }

        /// <summary>
        /// Will attempt to buy the powerup with the currency given
        /// </summary>
        /// <param name="currency">What currency to use</param>
        /// <returns>Returns true if the purchase was made. Returns false if there wasnt enough currency or if the purchase otherwise failed</returns>
        public bool BuyPowerUp(PowerUpItem.PowerUpsIDs powerUpID, Currencies currency)
        {
            // The test is strictly greater than, so a balance equal to the price is enough: with a
            // balance of 1 and a price of 1 the purchase goes through and leaves 0.
            if (thePowerUps[powerUpID].GetPrice(currency) > bankAccount[currency])
                return false;

            bankAccount[currency] -= thePowerUps[powerUpID].GetPrice(currency);
            // The indexer returns a copy of the struct, so Add on that copy alone would not reach
            // the dictionary; storing it back makes the new quantity stick.
            PowerUpItem item = thePowerUps[powerUpID];
            item.Add();
            thePowerUps[powerUpID] = item;

            return true;
        }

        public void AwardCurrency(Currencies currency, int howMuch)
        {
            bankAccount[currency] += howMuch;
        }

        public bool RemoveCurrency(Currencies currency, int howMuch)
        {
            // Fails without touching the balance when it would go below zero; removing exactly the
            // whole balance is allowed.
            if (bankAccount[currency] < howMuch)
                return false;

            bankAccount[currency] -= howMuch;
            return true;
        }

        public int GetBalance(Currencies currencyType)
        {
            return bankAccount[currencyType];
        }

        public int GetPowerUpQuantity(PowerUpItem.PowerUpsIDs powerupID)
        {
            return thePowerUps[powerupID].Quantity;
        }

        public void SetPowerUpQuantity(PowerUpItem.PowerUpsIDs powerUpID, int quantity)
        {
            // Same copy-and-store-back step as in BuyPowerUp, needed because PowerUpItem is a
            // value type.
            PowerUpItem item = thePowerUps[powerUpID];
            item.SetQuantity(quantity);
            thePowerUps[powerUpID] = item;
        }
    }
}
